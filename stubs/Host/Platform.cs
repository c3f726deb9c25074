// Stand-in for the phone's Xamarin.Forms platform: one UI thread with a work queue, timers,
// animation ticks, system styles and a fixed screen, so shared Xamarin.Forms code runs in a console.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JallaTro.Host
{
    public class UiThread
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;
        int _busy;

        public UiThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;
        public bool Idle => _queue.Count == 0 && _busy == 0;

        public void Post(Action action) => _queue.Add(action);

        /// <summary>Runs the function on the UI thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent) return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => { try { done.SetResult(func()); } catch (Exception e) { done.SetException(e); } });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref _busy);
                // An exception from a posted action is printed and the loop goes on, unlike
                // Android, where an unhandled exception on the main thread ends the app.
                try { action(); }
                catch (Exception e) { Console.Error.WriteLine("UI error: " + e); }
                finally { Interlocked.Decrement(ref _busy); }
            }
        }

        class UiContext : SynchronizationContext
        {
            readonly UiThread _ui;
            public UiContext(UiThread ui) { _ui = ui; }
            public override void Post(SendOrPostCallback d, object state) => _ui.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => _ui.Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class PlatformServices : IPlatformServices
    {
        readonly UiThread _ui;
        public PlatformServices(UiThread ui) { _ui = ui; }

        public bool IsInvokeRequired => !_ui.IsCurrent;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light in this stub; on Android the requested theme follows the system's dark mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(action);
        public Ticker CreateTicker() => new HostTicker(_ui);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
        public void OpenUriAction(Uri uri) => Xamarin.Essentials.Launcher.OpenAsync(uri);
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(() =>
            {
                if (!callback()) timer.Dispose();
                else timer.Change(interval, Timeout.InfiniteTimeSpan);
            }), null, interval, Timeout.InfiniteTimeSpan);
        }
        public void QuitApplication() { }
        /// <summary>
        /// The size is estimated rather than measured as the native view would: 8 units per
        /// character of a Label's or Button's text, 20 high, width capped by the constraint or by
        /// 360 when unbounded, so a 10-character label requests 80 by 20.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var text = (view as Label)?.Text ?? (view as Button)?.Text ?? "";
            var width = Math.Min(text.Length * 8.0, double.IsInfinity(widthConstraint) ? 360 : widthConstraint);
            return new SizeRequest(new Size(width, 20));
        }
    }

    /// <summary>The app's private file store (UriImageSource keeps its image cache there), a folder in the data dir.</summary>
    class AppStore : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(Environment.GetEnvironmentVariable("JALLATRO_DATA_DIR") ?? Path.GetTempPath(), "store", path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTimeUtc(Full(path)));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>Animation ticks: a 16 ms timer that signals on the UI thread.</summary>
    class HostTicker : Ticker
    {
        readonly UiThread _ui;
        Timer _timer;
        public HostTicker(UiThread ui) { _ui = ui; }
        protected override void EnableTimer() => _timer = new Timer(_ => _ui.Post(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() { _timer?.Dispose(); _timer = null; }
    }

    class HostDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// A fixed screen of 1080 by 2160 pixels at scale 3, not the device's own.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2160);
        public override Size ScaledScreenSize => new Size(360, 720);
        public override double ScalingFactor => 3;
    }

    /// <summary>The platform's system styles that DynamicResource keys such as BodyStyle name.</summary>
    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.BodyStyleKey, Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                dictionary[key] = new Style(typeof(Label));
            return dictionary;
        }
    }

    public static class FormsPlatform
    {
        /// <summary>Gives Xamarin.Forms the platform it asks for before any element is made.</summary>
        public static void Init(UiThread ui)
        {
            Device.PlatformServices = new PlatformServices(ui);
            Device.Info = new HostDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }
    }
}
