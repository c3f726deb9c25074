/*
 * Sets up the Android application object: it connects Caliburn.Micro's IoC to a SimpleContainer,
 * logs process-wide unhandled exceptions, and traces lifecycle and activity-start calls. The
 * static constructor configures NLog first and then hooks three unhandled-exception sources, so
 * any later failure can be logged. OnCreate runs the base setup and then Initialize. Configure
 * fills the container, and BuildUp, GetAllInstances and GetInstance pass every request to that
 * container, so they only work after Configure has run. RegisterActivityLifecycleCallbacks
 * remembers the most recent ActivityLifecycleCallbackHandler and moves this class's trace handlers
 * onto it.
 */
using Android.App;
using Android.Runtime;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Droid.Controls;
using JallaTro.Droid.Helpers;
using JallaTro.Droid.Managers;
using JallaTro.Droid.Managers.Localization;
using JallaTro.Interfaces;
using JallaTro.Localization.Interfaces;
using JallaTro.Resources;
using NLog;
using Plugin.CurrentActivity;
using Plugin.SimpleAudioPlayer;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Controls.Interface;
using Lanvatec.AppXam.MapMB.Android;
using Lanvatec.AppXam.Permissions;
using Lanvatec.AppXam.Pages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace JallaTro.Droid
{
    /// <summary>
    /// The attribute registers this class as the Android application object, so the runtime creates
    /// it before any activity, using the (IntPtr, JniHandleOwnership) constructor.
    /// </summary>
    [Application]
    public class Application : CaliburnApplication
    {
        /// <summary>
        /// The logger is static because the static exception handlers below use it before any
        /// instance exists.
        /// </summary>
        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// This stays null until Configure runs, so the three resolve overrides below throw a
        /// NullReferenceException if they are called before configuration.
        /// </summary>
        private SimpleContainer container;
        /// <summary>
        /// Holds the last registered callback of the handler type, so its event subscriptions can
        /// be removed when another callback is registered.
        /// </summary>
        private ActivityLifecycleCallbackHandler activityLifecycleCallbacks;

        /// <summary>
        /// A static constructor runs once, before the type is first used. NLog is configured before
        /// the handlers are attached so that the handlers can log.
        /// </summary>
        static Application()
        {
            JallaTroForms.ConfigNLog();

            // Removing each handler before adding it keeps it attached at most once, even if this
            // code runs again.
            TaskScheduler.UnobservedTaskException -= TaskScheduler_UnobservedTaskException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Logs Java-side unhandled exceptions wrapped with a marker message. Every exception
        /// except OutOfMemoryException is marked handled and swallowed, so only an out-of-memory
        /// error still takes down the process.
        /// </summary>
        private static void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            logger.Error(new Exception("AndroidEnvironment_UnhandledExceptionRaiser", e.Exception));

            if (!(e.Exception is OutOfMemoryException))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This event only reports a failure and can't cancel termination. A non-Exception
        /// ExceptionObject is not logged.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception ex)
            {
                logger.Error(new Exception("CurrentDomain_UnhandledException", ex));
            }
        }

        /// <summary>
        /// The exception is marked observed unless any inner exception is an OutOfMemoryException.
        /// For example, inner exceptions [IOException, OutOfMemoryException] leave it unobserved.
        /// </summary>
        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            logger.Error(new Exception("TaskScheduler_UnobservedTaskException", e.Exception));

            if (!e.Exception.InnerExceptions.Any(x => x is OutOfMemoryException))
            {
                e.SetObserved();
            }
        }

        /// <summary>
        /// The base OnCreate must finish before Initialize starts the Caliburn.Micro setup.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            Initialize();
        }

        protected override void Configure()
        {
            base.Configure();

            var settings = new Settings.Settings();
            // The database lives in the personal folder under the file name from settings, for
            // example <personal>/<DatabaseFileName>.
            var databaseFilename = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), settings.DatabaseFileName);

            // The container must exist before the registrations below. Init receives the
            // application, the database path, the settings and the Protobuf serializer choice.
            container = Init.CreateSimpleContainer<SimpleContainer>(this, databaseFilename, settings, Serializer.Protobuf);
            container.Singleton<IContextManager, ContextManager>();
            var platformUIElementHelper = container.Singleton<IPlatformUIElementHelper, DroidUIElementHelper>();
            var localizationManager = container.Singleton<ILocalizationManager, DroidLocalizationManager>();
            var notificationManager = container.Singleton<INotificationManager, NotificationManager>();
            var resourcesManager = container.Singleton<ResourcesManager>();
            // Unlike the type registrations above, this registers an audio player that is already
            // built and was given the application and the same settings.
            var simpleAudioPlayerManager = container.Instance<ISimpleAudioPlayer>(new Managers.Audio.DroidAudioPlayer(this, settings));
        }

        /// <summary>
        /// BuildUp and the two resolve overrides below are Caliburn.Micro's hooks, and each one
        /// passes the call to the container.
        /// </summary>
        protected override void BuildUp(object instance)
        {
            container.BuildUp(instance);
        }

        protected override IEnumerable<object> GetAllInstances(Type service)
        {
            return container.GetAllInstances(service);
        }

        protected override object GetInstance(Type service, string key)
        {
            return container.GetInstance(service, key);
        }

        /// <summary>
        /// Because of the "as" cast, each of these three getters returns null instead of throwing
        /// when the service doesn't match the expected manager type.
        /// </summary>
        public Android.Hardware.SensorManager InitSystemService()
        {
            return GetSystemService(SensorService) as Android.Hardware.SensorManager;
        }

        public Android.Media.AudioManager GetAudioManagerService()
        {
            return GetSystemService(AudioService) as Android.Media.AudioManager;
        }

        public Android.Bluetooth.BluetoothManager GetBluetoothManagerService()
        {
            return GetSystemService(BluetoothService) as Android.Bluetooth.BluetoothManager;
        }

        /// <summary>
        /// This override and the memory and terminate overrides below only write a trace entry and
        /// then call the base implementation.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            logger.Trace("OnConfigurationChanged");
            base.OnConfigurationChanged(newConfig);
        }

        public override void OnLowMemory()
        {
            logger.Trace("OnLowMemory");
            base.OnLowMemory();
        }

        public override void OnTerminate()
        {
            logger.Trace("OnTerminate");
            base.OnTerminate();
        }

        public override void OnTrimMemory([GeneratedEnum] Android.Content.TrimMemory level)
        {
            logger.Trace("OnTrimMemory");
            base.OnTrimMemory(level);
        }

        /// <summary>
        /// Only an ActivityLifecycleCallbackHandler gets this class's handlers. Every callback,
        /// whatever its type, is still registered with the base class.
        /// </summary>
        public override void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            logger.Trace("");
            // The handlers are detached from the previous handler first, so events from two
            // handlers never reach these methods twice.
            if (activityLifecycleCallbacks != null)
            {
                activityLifecycleCallbacks.ActivityCreated -= ActivityLifecycleCallbacks_ActivityCreated;
                activityLifecycleCallbacks.ActivityDestoryed -= ActivityLifecycleCallbacks_ActivityDestoryed;
                activityLifecycleCallbacks.ActivityPaused -= ActivityLifecycleCallbacks_ActivityPaused;
                activityLifecycleCallbacks.ActivityResumed -= ActivityLifecycleCallbacks_ActivityResumed;
                activityLifecycleCallbacks.ActivitySaveInstanceState -= ActivityLifecycleCallbacks_ActivitySaveInstanceState;
                activityLifecycleCallbacks.ActivityStarted -= ActivityLifecycleCallbacks_ActivityStarted;
                activityLifecycleCallbacks.ActivityStopped -= ActivityLifecycleCallbacks_ActivityStopped;
            }
            // For a callback of another type the cast yields null, so registering such a callback
            // after a handler clears the field and leaves the earlier handler unsubscribed, though
            // it is still registered with the base class.
            activityLifecycleCallbacks = callback as ActivityLifecycleCallbackHandler;
            if (activityLifecycleCallbacks != null)
            {
                activityLifecycleCallbacks.ActivityCreated += ActivityLifecycleCallbacks_ActivityCreated;
                activityLifecycleCallbacks.ActivityDestoryed += ActivityLifecycleCallbacks_ActivityDestoryed;
                activityLifecycleCallbacks.ActivityPaused += ActivityLifecycleCallbacks_ActivityPaused;
                activityLifecycleCallbacks.ActivityResumed += ActivityLifecycleCallbacks_ActivityResumed;
                activityLifecycleCallbacks.ActivitySaveInstanceState += ActivityLifecycleCallbacks_ActivitySaveInstanceState;
                activityLifecycleCallbacks.ActivityStarted += ActivityLifecycleCallbacks_ActivityStarted;
                activityLifecycleCallbacks.ActivityStopped += ActivityLifecycleCallbacks_ActivityStopped;
            }
            base.RegisterActivityLifecycleCallbacks(callback);
        }

        /// <summary>
        /// Each of these seven lifecycle handlers only writes a trace entry with its own name.
        /// </summary>
        private void ActivityLifecycleCallbacks_ActivityStopped(object sender, ActivityEventArgs e)
        {
            logger.Trace("ActivityLifecycleCallbacks_ActivityStopped");
        }

        private void ActivityLifecycleCallbacks_ActivityStarted(object sender, ActivityEventArgs e)
        {
            logger.Trace("ActivityLifecycleCallbacks_ActivityStarted");
        }

        private void ActivityLifecycleCallbacks_ActivitySaveInstanceState(object sender, ActivityEventArgs e)
        {
            logger.Trace("ActivityLifecycleCallbacks_ActivitySaveInstanceState");
        }

        private void ActivityLifecycleCallbacks_ActivityResumed(object sender, ActivityEventArgs e)
        {
            logger.Trace("ActivityLifecycleCallbacks_ActivityResumed");
        }

        private void ActivityLifecycleCallbacks_ActivityPaused(object sender, ActivityEventArgs e)
        {
            logger.Trace("ActivityLifecycleCallbacks_ActivityPaused");
        }

        private void ActivityLifecycleCallbacks_ActivityDestoryed(object sender, ActivityEventArgs e)
        {
            logger.Trace("ActivityLifecycleCallbacks_ActivityDestoryed");
        }

        private void ActivityLifecycleCallbacks_ActivityCreated(object sender, ActivityEventArgs e)
        {
            logger.Trace("ActivityLifecycleCallbacks_ActivityCreated");
        }

        /// <summary>
        /// The listener and unregister overrides below only write a trace entry and then call the
        /// base implementation.
        /// </summary>
        public override void RegisterOnProvideAssistDataListener(IOnProvideAssistDataListener callback)
        {
            logger.Trace("RegisterOnProvideAssistDataListener");
            base.RegisterOnProvideAssistDataListener(callback);
        }

        public override void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            logger.Trace("UnregisterActivityLifecycleCallbacks");
            base.UnregisterActivityLifecycleCallbacks(callback);
        }

        public override void UnregisterOnProvideAssistDataListener(IOnProvideAssistDataListener callback)
        {
            logger.Trace("UnregisterOnProvideAssistDataListener");
            base.UnregisterOnProvideAssistDataListener(callback);
        }

        /// <summary>
        /// All four activity-start overloads write a trace entry and then pass their arguments on
        /// to the base class unchanged.
        /// </summary>
        public override void StartActivities(Android.Content.Intent[] intents)
        {
            logger.Trace("StartActivities");
            base.StartActivities(intents);
        }

        public override void StartActivities(Android.Content.Intent[] intents, Android.OS.Bundle options)
        {
            logger.Trace("StartActivities");
            base.StartActivities(intents, options);
        }

        public override void StartActivity(Android.Content.Intent intent)
        {
            logger.Trace("StartActivity");
            base.StartActivity(intent);
        }

        public override void StartActivity(Android.Content.Intent intent, Android.OS.Bundle options)
        {
            logger.Trace("StartActivity");
            base.StartActivity(intent, options);
        }
    }
}
