using Caliburn.Micro;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.Views.Other
{
    public abstract class SafeAreaContentView : ContentView
    {
        protected readonly IPlatformUIElementHelper ase;

        public SafeAreaContentView()
        {
            ase = IoC.Get<IPlatformUIElementHelper>();
            // Each instance subscribes to a static event and never unsubscribes, so panels stay
            // referenced and keep refreshing.
            JallaTroForms.ScreenOrientationChange += (s, e) => { RefreshSafeArea(); };
        }

        /// <summary>
        /// Called on every orientation change; derived panels recompute their safe area here.
        /// </summary>
        protected abstract void RefreshSafeArea();
    }
}
