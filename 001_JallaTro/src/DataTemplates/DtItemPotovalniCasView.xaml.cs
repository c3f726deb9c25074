/*
 * Displays one bound entry as a list row with a title, a trend arrow, a badge and an icon whose
 * colour follows its favourite status. The constructor adds the grid row, and each binding-context
 * change that carries an IItem<ContentEntry> resets the title and then rebuilds the trend arrow
 * and badge from the entry's GeoJSON feature. Refresh recolours the icon when favourite status
 * changes. DtItemHelper caches the default label height used for the Android row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Data.Types;
using JallaTro.Resources;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common;
using GeoJSON = Lanvatec.Owin.Common.GeoJSON;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DtItemPotovalniCasView : ContentView, IReactFavouriteStatusChange
    {
        readonly ResourcesManager _resourcesManager;

        public DtItemPotovalniCasView()
        {
            InitializeComponent();
            _resourcesManager = IoC.Get<ResourcesManager>();

            // On Android the row is fixed at 3.25 label heights, so a label height of 14 gives
            // 45.5 units; other platforms use a star row that fills the remaining space.
            if (Device.RuntimePlatform == Device.Android)
            {
                var h = DtItemHelper.GetLabelHeight();
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = h * 3.25});
            }
            else
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star)});
            }
        }

        /// <summary>
        /// Always returns true and only recolours the icon: yellow for favourites, blue otherwise.
        /// </summary>
        public bool Refresh(bool isFavourite)
        {
            DtIcon.TextColor = isFavourite ? _resourcesManager.ColorYellow : _resourcesManager.ColorSYRETECBlue;
            return true;
        }

        /// <summary>
        /// Holds the badge currently in MainGrid so a later rebind can remove it before adding a
        /// new one, keeping badges from stacking.
        /// </summary>
        Frame _badge = null;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Other binding contexts leave the previous title, trend arrow and badge in place.
            if (BindingContext is IItem<ContentEntry> item)
            {
                Title.Text = item.Title;
                Title.TextColor = _resourcesManager.ColorSYRETECBlue;
                UpdateTrend();
                UpdateBadge();
            }
        }

        void UpdateTrend()
        {
            if (BindingContext is IItem<ContentEntry> item)
            {
                if (item.Data.BindedData is GeoJSON.Feature<PotovalniCasi> potovalniCas)
                {
                    // A status of 1 shows an unrotated red arrow, and -1 shows a green arrow
                    // rotated 180 degrees; on iOS both are also nudged 3 units vertically. Any
                    // other value hides the arrow.
                    switch (potovalniCas.properties.TrendStatus)
                    {
                        case 1:
                            // iOS
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                TrendIcon.TranslationY = -3;
                            }
                            TrendIcon.IsVisible = true;
                            TrendIcon.Rotation = 0;
                            TrendIcon.TextColor = _resourcesManager.ColorRed;
                            break;
                        case -1:
                            // iOS
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                TrendIcon.TranslationY = 3;
                            }
                            TrendIcon.IsVisible = true;
                            TrendIcon.Rotation = 180;
                            TrendIcon.TextColor = _resourcesManager.ColorGreen;
                            break;
                        default:
                            TrendIcon.IsVisible = false;
                            break;
                    }
                }
            }
        }

        void UpdateBadge()
        {
            // The old badge is removed even if the new context yields none, so a stale badge never
            // remains.
            if (_badge != null && MainGrid.Children.Contains(_badge))
            {
                MainGrid.Children.Remove(_badge);
            }
            
            if (BindingContext is IItem<ContentEntry> item)
            {
                if (item.Data.BindedData is GeoJSON.Feature<PotovalniCasi> potovalniCas)
                {
                    // The new badge goes in column 3 with 3 units of top and bottom margin.
                    var item_badge = PotovalniCasi.GetBadge(potovalniCas).ToView();
                    item_badge.Margin = new Thickness(0, 3, 0, 3);
                    Grid.SetColumn(item_badge, 3);
                    _badge = item_badge;
                    MainGrid.Children.Add(_badge);
                }
            }
        }

    }

    public static class DtItemHelper
    {
        /// <summary>
        /// A value of -1 means the height has not been measured yet, so only the first call queries
        /// the platform.
        /// </summary>
        static double labelHeight = -1;

        public static double GetLabelHeight()
        {
            if (labelHeight == -1)
            {
                labelHeight = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            }
            return labelHeight;
        }
    }

}
