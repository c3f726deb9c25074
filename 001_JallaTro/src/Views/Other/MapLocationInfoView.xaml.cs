/*
 * Rebuilds a row of buttons each time the binding context becomes a MapLocationInfoViewModel, with
 * one button per entry in its parameter's button data. Each button runs that entry's tap command
 * on the UI thread, and only on its first tap.
 */
using System;
using JallaTro.ViewModels.Other;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapLocationInfoView : ContentView
    {
        public MapLocationInfoView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var viewModel = BindingContext as MapLocationInfoViewModel;
            if (viewModel == null)
                return;

            // Clearing first stops buttons from an earlier context from piling up.
            ButtonsStack.Children.Clear();
            if (viewModel.Parameter?.ButtonsData != null)
            {
                foreach (var btnData in viewModel.Parameter.ButtonsData)
                {
                    // Each button's command captures its own flag.
                    bool btnTapped = false;
                    // Except on iOS, the text gets two leading spaces and the corner radius is the
                    // full BorderRadius; on iOS the radius is scaled by 0.75 and truncated, so 10
                    // becomes 7.
                    var button = new Button
                    {
                        ImageSource = btnData.Icon,
                        Text = $"{(Device.RuntimePlatform == "iOS" ? string.Empty : "  ")}{btnData.Text?.ToUpper()}",
                        BorderColor = btnData.BorderColor,
                        BorderWidth = (btnData.BorderColor != Color.Default) ? 1 : 0,
                        CornerRadius = (int)((Device.RuntimePlatform == "iOS" ? 0.75d : 1d) * btnData.BorderRadius),
                        Command = new Command(() =>
                        {
                            Caliburn.Micro.Execute.OnUIThread(() =>
                            {
                                // Checking and setting the flag on the UI thread drops queued
                                // repeat taps.
                                if (!btnTapped)
                                {
                                    btnTapped = true;
                                    btnData.TapCommand.Execute(null);
                                }
                            });
                        })
                    };

                    ButtonsStack.Children.Add(button);
                }
            }
        }
    }
}
