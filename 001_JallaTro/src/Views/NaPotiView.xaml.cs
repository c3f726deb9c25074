/*
 * Xamarin.Forms view that pads its color container for the device safe area when built, and shows
 * or hides an overlay by awaiting a height change to 60 or 0.
 */
using Caliburn.Micro;
using JallaTro.Settings;
using Lanvatec.AppXam.Pages;
using System;
using JallaTro.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NaPotiView: Other.SafeAreaContentView
    {
        private readonly Settings.Settings _settings;

        public NaPotiView()
        {
            InitializeComponent();
            _settings = IoC.Get<Settings.Settings>();
            // Runs after InitializeComponent so that ColorContainer already exists when its
            // padding is set.
            RefreshSafeArea();
        }

        protected override void RefreshSafeArea()
        {
            Thickness colorContainerSafeArea = _uiHelper.GetSafeArea();
            // Only the right side adds the safe-area inset; with a right inset of 44 the right
            // padding becomes 59, while left stays 15.
            Thickness colorContainerMargin = new Thickness
            (
                left: 15, // left
                top: 0, // top
                right: 15+colorContainerSafeArea.Right, // right
                bottom: 0 // bottom
            );

            ColorContainer.Padding = colorContainerMargin;
        }

        /// <summary>
        /// Being async void, callers cannot await the height change finishing.
        /// </summary>
        public async void SetNaDogodkuNaPotiOverlayVisibility(bool visibility)
        {
            if (visibility)
            {
                await NaDogodkuNaPotiOverlay.HeightTo(60);
            }
            else
            {
                await NaDogodkuNaPotiOverlay.HeightTo(0);
            }
            
        }
    }
}
