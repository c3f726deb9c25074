// Stands in for Caliburn.Micro 3.x (no registry serves it): UI-thread dispatch through the current platform provider.
using System;
using System.Threading.Tasks;

namespace Caliburn.Micro {
    public interface IPlatformProvider {
        void BeginOnUIThread(System.Action action);
        Task OnUIThreadAsync(System.Action action);
        void OnUIThread(System.Action action);
    }

    public static class PlatformProvider {
        public static IPlatformProvider Current { get; set; } = new DefaultPlatformProvider();
    }

    // Used until a platform sets its own: everything runs on the calling thread.
    public class DefaultPlatformProvider : IPlatformProvider {
        public void BeginOnUIThread(System.Action action) => action();
        public Task OnUIThreadAsync(System.Action action) { action(); return Task.FromResult(0); }
        public void OnUIThread(System.Action action) => action();
    }

    public static class Execute {
        public static void BeginOnUIThread(this System.Action action) => PlatformProvider.Current.BeginOnUIThread(action);
        public static Task OnUIThreadAsync(this System.Action action) => PlatformProvider.Current.OnUIThreadAsync(action);
        public static void OnUIThread(this System.Action action) => PlatformProvider.Current.OnUIThread(action);
    }
}
