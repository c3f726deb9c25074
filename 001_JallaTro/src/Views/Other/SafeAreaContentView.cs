using Caliburn.Micro;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.Views.Other
{
    public abstract class SafeAreaContentView : ContentView
    {
        protected readonly IPlatformUIElementHelper _uiHelper;

        public SafeAreaContentView()
        {
            _uiHelper = IoC.Get<IPlatformUIElementHelper>();
            // Each instance subscribes to a static event while it has a parent and unsubscribes
            // when it is removed, so discarded panels stop refreshing.
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            JallaTroForms.ScreenOrientationChange -= OnScreenOrientationChange;
            if (Parent != null)
                JallaTroForms.ScreenOrientationChange += OnScreenOrientationChange;
        }

        private void OnScreenOrientationChange(object sender, ScreenData e)
        {
            RefreshSafeArea();
        }

        /// <summary>
        /// Called on every orientation change; derived panels recompute their safe area here.
        /// </summary>
        protected abstract void RefreshSafeArea();
    }
}
