/*
 * Shows a route's travel-time status in a Xamarin.Forms frame, built from a RouteBuilderBottomData
 * snapshot. The constructor builds the XAML tree and then calls Set, which can be called again
 * later to refresh the view. Set reads the road-closed flag first and makes every change on the UI
 * thread. It shows a red closed banner, the supplied text and color, or a loading indicator when
 * either is missing, and then places the data's right-hand button. Errors raised during the update
 * are logged, not thrown.
 */
namespace JallaTro.Views.Other.ZemljevidWrapperComponents {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using static System.TimeZoneInfo;
    using static Xamarin.Essentials.Permissions;

    public partial class RouteBuilderBottomView : Frame {

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public RouteBuilderBottomView(JallaTro.ViewModels.Other.ZemljevidWrapperComponents.RouteBuilderBottomData data)
        {
            // This must run before Set, because Set uses the named XAML elements that it creates.
            this.InitializeComponent();
            Set(data);
        }

        public void Set(JallaTro.ViewModels.Other.ZemljevidWrapperComponents.RouteBuilderBottomData data)
        {
            // This is resolved outside the UI callback, and only its red color is used, for the
            // closed state.
            var rm = Caliburn.Micro.IoC.Get<Resources.ResourcesManager>();
            // The closed flag is captured before dispatch, while the other data fields are read
            // later, when the callback runs.
            bool isRoadClosed = data.IsRoadClosed;
            Caliburn.Micro.Execute.OnUIThread(() =>
            {
                try
                {
                    if (isRoadClosed)
                    {
                        this.TravelTime.BackgroundColor = rm.ColorRed;

                        this.TravelTimeIcon.DtIcon = Lanvatec.AppXam.Controls.DtLabelNames.Creelnost;
                        this.TravelTimeIcon.TextColor = Color.Black;
                        this.TravelTimeIcon.FontAttributes = FontAttributes.Bold;
                        this.TravelTimeText.IsVisible = true;
                        this.TravelTimeText.Text = JallaTro.Localization.Manager.LocalizationManager.Localize("NaPotiView_RoadClosed").ToUpper();
                        this.TravelTimeText.FontAttributes = FontAttributes.Bold;
                        this.TravelTimeText.TextColor = Color.Black;
                        this.TravelTimeLoading.IsVisible = false;
                    }
                    else
                    {
                        string text = data.Text;
                        Color color = data.Color;
                        // Text is shown only if it is non-blank and the color is not default; for
                        // example, "12 min" with a default color still shows the loading
                        // indicator.
                        if (!string.IsNullOrWhiteSpace(text) && color != default(Color))
                        {
                            this.TravelTime.BackgroundColor = this.BackgroundColor;
                            this.TravelTimeText.Text = text;
                            this.TravelTimeText.IsVisible = true;
                            this.TravelTimeLoading.IsVisible = false;
                        }
                        else
                        {
                            this.TravelTimeText.Text = string.Empty;
                            this.TravelTime.BackgroundColor = this.BackgroundColor;
                            this.TravelTimeText.IsVisible = false;
                            this.TravelTimeLoading.IsVisible = true;
                        }
                        // This runs in both branches, so hidden text and the icon still take the
                        // color, even the default one.
                        this.TravelTimeText.TextColor = color;

                        this.TravelTimeIcon.DtIcon = Lanvatec.AppXam.Controls.DtLabelNames.AlertSpecial;
                        this.TravelTimeIcon.TextColor = color;
                        this.TravelTimeIcon.FontAttributes = FontAttributes.Bold;

                        // A null value leaves TravelTime visible or hidden as the last call left
                        // it.
                        if (data.ShowTravelTime != null)
                            this.TravelTime.IsVisible = data.ShowTravelTime.Value;
                    }


                    // The button is replaced on every call, in the closed case as well.
                    ButtonContainer.Content = data.RightButton;
                }
                catch (Exception ex)
                {
                    // Since the catch is inside the callback, a failure part way through leaves
                    // some elements updated and never reaches the caller of Set.
                    logger.Error(ex, $"Error in {nameof(Set)}");
                }
            });
        }
    }
}
