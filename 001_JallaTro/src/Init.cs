/*
 * Builds the application's dependency container and the data for the dashboard tiles and
 * shortcuts. CreateSimpleContainer first adjusts settings and the process-wide HTTP and logging
 * state. It then registers services and view models as instances, singletons or per-request types,
 * and links several data types to the view-model types that show their details. HomeViewModelList
 * and ShortcutsViewModelList lazily yield menu entries whose icon names follow the current OS
 * theme and whose titles come from the localization manager. ShortcutsViewModelList resolves
 * Settings through Caliburn's IoC, so IoC must already be wired to a container holding that
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using JallaTro.ViewModels.Content;
using NLog;
using EventAggregator = Caliburn.Micro.EventAggregator;

namespace JallaTro
{
    public static class Init
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Fills a caller-supplied container, or a new SimpleContainer, and returns it as
        /// TContainer. If no container is passed, the new object is a plain SimpleContainer, so the
        /// final cast only succeeds when TContainer is SimpleContainer itself. Otherwise it throws
        /// InvalidCastException, which the outer catch logs and rethrows.
        /// </summary>
        public static TContainer CreateSimpleContainer<TContainer>(object app, string dbPath, Settings.Settings settings, Lanvatec.AppXam.Aggregators.Serializer aggregatorSerializer, TContainer container = null) where TContainer : SimpleContainer
        {
            // Every failure below, apart from the two guarded steps, reaches the outer catch, is
            // logged and is rethrown to the caller.
            try
            {
                //Override custom URLs:
                settings.BaseUrl = "https://www.traffic-portal.example";
                try
                {
                    // Raises the per-host limit on concurrent ServicePointManager connections for
                    // the whole process. A failure here is only logged as a warning and setup
                    // continues.
                    ServicePointManager.DefaultConnectionLimit = 100;
                }
                catch (Exception ex)
                {
                    logger.Warn(ex, "Failed setting DefaultConnectionLimit");
                }
                try
                {
                    // NLog's Configuration can be null when no configuration is loaded, which
                    // would throw here. The empty catch swallows any error so that tagging log
                    // output with the run id never stops container creation.
                    LogManager.Configuration.Variables["runId"] = settings.RunId;
                }
                catch (Exception)
                { }

                // Settings.Language is an index into the dictionary's keys as they enumerate, not
                // a key. For example, keys "sl","en" with Language 1 pick the value stored under
                // "en". An index outside the key count throws ArgumentOutOfRangeException, which
                // goes to the outer catch.
                var language = settings.LanguageDictionary[settings.LanguageDictionary.Keys.ToList()[settings.Language]];
                // Reusing a passed container keeps the caller's earlier registrations. In the
                // chain below, Settings is registered both as its own type and as ISettings, so
                // both resolve to the same object. Singleton entries are shared once created, and
                // PerRequest entries give a new object on each resolve. getRunId is a lambda, so
                // the aggregator reads RunId when called and sees later changes. RefreshInterval
                // is taken as milliseconds, so 30000 becomes 30 seconds.
                var simpleContainer = container ?? new SimpleContainer();
                //Container registration:
                simpleContainer.Instance<SimpleContainer>(simpleContainer)
                               .Instance(app)
                               .Instance<Settings.Settings>(settings)
                               .Instance<Lanvatec.AppXam.Core.Interfaces.ISettings>(settings)
                               .Singleton<IEventAggregator, EventAggregator>()
                               .Singleton<Lanvatec.AppXam.HttpClient.RHttpClient>()
                               .Singleton<Service.MapEventReportService>()
                               .Singleton<Audio.AudioPlayer>()
                               .Singleton<Service.PopupService>()
                               .Singleton<Service.SensorDataPersisterService>()
                               .Singleton<Service.UCDataPersisterService>()
                               .Singleton<Service.MapEventService>()
                               .Singleton<Service.LocationRecordService>()
                               .Singleton<Service.ConnectivityCheckerService>()
                               .Instance(new Lanvatec.AppXam.Data.Database(dbPath))
                               .Instance(new Lanvatec.AppXam.Aggregators.Settings()
                               {
                                   Url = settings.AggUrl,
                                   DataSerializer = aggregatorSerializer,
                                   DeviceManufacturer = settings.DeviceManufacturer,
                                   Language = language,
                                   ModelVersion = settings.ModelVersion,
                                   getRunId = () => settings.RunId,
                                   Application = settings.Application,
                                   RefreshInterval = TimeSpan.FromMilliseconds(settings.RefreshInterval)
                               })
                               .Singleton<Lanvatec.AppXam.Aggregators.DataAggregator>()
                               .PerRequest<JallaTroForms>()
                               .PerRequest<Service.GeoCodingService>()
                               .PerRequest<Service.RoutingService>()
                               //popups:
                               .PerRequest<ViewModels.Popup.WarningPopupViewModel>()
                               .PerRequest<ViewModels.Popup.RouteNotificationsViewModel>()
                               .PerRequest<ViewModels.Popup.GdprPromptViewModel>()
                               .PerRequest<ViewModels.Popup.NewAppPromptViewModel>()
                               .PerRequest<ViewModels.Popup.SurveyPromptViewModel>()
                               .PerRequest<ViewModels.Popup.PPTOSPromptViewModel>()
                               .PerRequest<ViewModels.Popup.ActivityIndicatorViewModel>()
                               .PerRequest<ViewModels.Popup.PopupViewModel>()
                               .PerRequest<ViewModels.Other.PlaceEditorViewModel>()
                               .PerRequest<ViewModels.Other.GeoCodingViewModel>()
                               .PerRequest<ViewModels.Other.WebViewModel>()
                               .PerRequest<ViewModels.Other.MapEventReportViewModel>()
                               //detail:
                               .PerRequest<ViewModels.Other.MapLocationInfoViewModel>()
                               .PerRequest<ViewModels.Other.MapEventViewModel>()
                               .PerRequest<ViewModels.Other.MapDetailViewModel>()
                               //other:
                               .PerRequest<ViewModels.Other.FreerideViewModel>()
                               .PerRequest<ViewModels.Other.UserInfoViewModel>()
                               .PerRequest<ViewModels.Other.ZemljevidWrapperComponents.RouteBuilderMapOverlayViewModel>()
                               .Singleton<Demo.DemoLocation>()

                               .Singleton<ViewModels.ShellViewModel>()
                               //content
                               .PerRequest<ViewModels.Login.LoginViewModel>()
                               .PerRequest<ViewModels.Login.RegisterViewModel>()
                               .PerRequest<ViewModels.Login.ForgotPasswordViewModel>()
                               .PerRequest<ViewModels.NotificationSettings.TimeFilterDaySelectorViewModel>()

                               .Singleton<ViewModels.ZemljevidViewModel>()
                               .Singleton<ViewModels.ZemljevidWrapperViewModel>()

                               .Singleton<ViewModels.Dashboard.DashboardViewModel>()
                               .PerRequest<ViewModels.SettingsViewModel>()
                               .Singleton<ViewModels.MyRoutesViewModel>()
                               .PerRequest<ViewModels.NaPotiViewModel>()
                               .PerRequest<ViewModels.Other.DogodkiNaPotiViewModel>()
                               .PerRequest<ViewModels.VsebineViewModel>()
                               .PerRequest<ViewModels.MyLocationViewModel>()
                               .PerRequest<ViewModels.MojeViewModel>()
                               .PerRequest<ViewModels.AboutViewModel>()

                               .PerRequest<ViewModels.DebugViewModel>()
                               .PerRequest<ViewModels.Content.BurjaViewModel>()
                               .PerRequest<ViewModels.Content.DeloViewModel>()
                               .PerRequest<ViewModels.Content.DogodkiViewModel>()
                               .PerRequest<ViewModels.Content.MejniPrehodiViewModel>()
                               .PerRequest<ViewModels.Content.PocivaliscaViewModel>()
                               .PerRequest<ViewModels.Content.PotovalniCasiViewModel>()
                               .PerRequest<ViewModels.Content.KamereGroupViewModel>()
                               .PerRequest<ViewModels.Content.KamereViewModel>()
                               .PerRequest<ViewModels.Content.VinjeteViewModel>()
                               .PerRequest<ViewModels.Content.PrometnoPorociloViewModel>()
                               .PerRequest<ViewModels.Content.PrometniKoledarViewModel>()
                               .PerRequest<ViewModels.Content.KontaktiViewModel>()
                               .Singleton<Lanvatec.AppXam.Core.Interfaces.IRouteExtrapolation, Routing.RouteExtrapolation>()
                               .Singleton<Lanvatec.AppXam.Core.Interfaces.ILocationSnapping, Service.LocationSnappingService>()
                               .Singleton<Lanvatec.AppXam.SensorLibrary.SensorService>()
                               .Singleton<Account.AccountService>()
                               .Singleton<Data.Routes.Managers.MyRoutesManager>()
                               .Singleton<Data.Content.Managers.MyContentManager>()
                               .Singleton<Data.UserData>()
                               .Singleton<Lanvatec.AppXam.Permissions.PermissionManager>()
                               .Singleton<ViewModels.Other.NaDogodkuViewModel>();

                // These static fields tie data types to view-model types that are registered
                // above. ZemljevidViewModel is a singleton there, so resolving it through this
                // container gives the same map instance each time.
                Data.Types.Burja.DetailViewModelType = typeof(ViewModels.ZemljevidViewModel);
                Data.Types.Delo.DetailViewModelType = typeof(ViewModels.ZemljevidViewModel);
                Data.Types.Dogodki.DetailViewModelType = typeof(ViewModels.ZemljevidViewModel);

                // Camera groups open the per-request KamereViewModel, a new one on each resolve,
                // while a single camera's detail opens the shared map view model.
                Data.Types.Kamere.GroupViewModelType = typeof(ViewModels.Content.KamereViewModel);
                Data.Types.Kamere.DetailViewModelType = typeof(ViewModels.ZemljevidViewModel);
                Data.Types.Pocivalisca.DetailViewModelType = typeof(ViewModels.ZemljevidViewModel);

                // The chain returns SimpleContainer, so the result is cast back to the caller's
                // type parameter.
                return (TContainer)simpleContainer;
            }
            catch (Exception e)
            {
                // Logs the failure before rethrowing. A bare throw keeps the original stack trace
                // for the caller.
                logger.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Iterator that yields four rows of three dashboard tiles each. The body runs only when
        /// enumerated, and each enumeration builds new ContentViewModel objects. The theme and
        /// localized titles are read at that time, not when the method is called.
        /// </summary>
        public static IEnumerable<IEnumerable<ContentViewModel>> HomeViewModelList()
        {
            // Xamarin.Forms.Application.Current must be set when enumeration starts. In the dark
            // theme each tile uses its "_dark.png" icon, for example "dashboard_dogodki_dark.png",
            // and otherwise the "_light.png" one.
            var dark = Xamarin.Forms.Application.Current.RequestedTheme == Xamarin.Forms.OSAppTheme.Dark;

            // First row: events, roadworks and camera groups. Each tile pairs a target view-model
            // type with an icon file name and a localized title.
            yield return new List<ContentViewModel>
                {
                    new ContentViewModel<DogodkiViewModel>(dark ? "dashboard_dogodki_dark.png" : "dashboard_dogodki_light.png", Localization.Manager.LocalizationManager.Localize("Content_Dogodki")),
                    new ContentViewModel<DeloViewModel>(dark ? "dashboard_delo_dark.png" : "dashboard_delo_light.png", Localization.Manager.LocalizationManager.Localize("Content_DeloNaCesti")),
                    new ContentViewModel<KamereGroupViewModel>(dark ? "dashboard_kamere_dark.png" : "dashboard_kamere_light.png", Localization.Manager.LocalizationManager.Localize("Content_Kamere"))
                };
            // Second row: wind, border crossings and rest areas.
            yield return new List<ContentViewModel>
                {
                    new ContentViewModel<BurjaViewModel>(dark ? "dashboard_burja_dark.png" : "dashboard_burja_light.png", Localization.Manager.LocalizationManager.Localize("Content_Burja")),
                    new ContentViewModel<MejniPrehodiViewModel>(dark ? "dashboard_mejni_prehodi_dark.png" : "dashboard_mejni_prehodi_light.png", Localization.Manager.LocalizationManager.Localize("Content_MejniPrehodi")),
                    new ContentViewModel<PocivaliscaViewModel>(dark ? "dashboard_pocivalisca_dark.png" : "dashboard_pocivalisca_light.png", Localization.Manager.LocalizationManager.Localize("Content_Pocivalisca"))
                };

            // Third row: travel times, vignettes and traffic calendar.
            yield return new List<ContentViewModel>
                {
                    new ContentViewModel<PotovalniCasiViewModel>(dark ? "dashboard_potovalni_casi_dark.png" : "dashboard_potovalni_casi_light.png", Localization.Manager.LocalizationManager.Localize("Content_PotovalniCasi")),
                    new ContentViewModel<VinjeteViewModel>(dark ? "dashboard_vinjete_dark.png" : "dashboard_vinjete_light.png", Localization.Manager.LocalizationManager.Localize("Content_Vinjete")),
                    new ContentViewModel<PrometniKoledarViewModel>(dark ? "dashboard_koledar_dark.png" : "dashboard_koledar_light.png", Localization.Manager.LocalizationManager.Localize("Content_PrometniKoledar")),
                };

            // Last row: settings, contacts and about. Settings and about use the view-model types
            // from the ViewModels namespace rather than the Content one.
            yield return new List<ContentViewModel>
                {
                    new ContentViewModel<ViewModels.SettingsViewModel>(dark ? "dashboard_nastavitve_dark.png" : "dashboard_nastavitve_light.png", Localization.Manager.LocalizationManager.Localize("SettingsView")),
                    new ContentViewModel<KontaktiViewModel>(dark ? "dashboard_kontakti_dark.png" : "dashboard_kontakti_light.png", Localization.Manager.LocalizationManager.Localize("Content_Kontakti")),
                    new ContentViewModel<ViewModels.AboutViewModel>(dark ? "dashboard_about_dark.png" : "dashboard_about_light.png", Localization.Manager.LocalizationManager.Localize("AboutView"))
                };
        }
        /// <summary>
        /// Iterator yielding the shortcut entries, evaluated lazily like HomeViewModelList. These
        /// icon names have no file extension and end in a theme letter. For example, the light
        /// theme gives "shortcuts_freeride_L" and the dark theme "shortcuts_freeride_D".
        /// </summary>
        public static IEnumerable<ContentViewModel> ShortcutsViewModelList()
        {
            var dark = Xamarin.Forms.Application.Current.RequestedTheme == Xamarin.Forms.OSAppTheme.Dark;
            // Resolving through IoC.Get happens at the start of enumeration. If IoC is not wired
            // to a container holding Settings, enumeration fails here before any item is yielded.
            var settings = IoC.Get<Settings.Settings>();
            // The traffic-report shortcut is yielded only when the resources culture counts as
            // Slovenian. The list therefore has three entries in Slovenian and two in any other
            // culture.
            if (Localization.Manager.LocalizationManager.IsSlovenian(Localization.AppResources.Culture))
                yield return new ContentViewModel<PrometnoPorociloViewModel>($"shortcuts_porocilo_{(dark ? "D" : "L")}", Localization.Manager.LocalizationManager.Localize("Content_PrometnoPorocilo"));
            // The freeride and favourites shortcuts are yielded for every culture, in this order,
            // after the optional report entry.
            yield return new ContentViewModel<ViewModels.Other.FreerideViewModel>($"shortcuts_freeride_{(dark ? "D" : "L")}", Localization.Manager.LocalizationManager.Localize("FreerideView"));
            yield return new ContentViewModel<ViewModels.MojeViewModel>($"shortcuts_priljubljene_{(dark ? "D" : "L")}", Localization.Manager.LocalizationManager.Localize("MojeView"));
        }
    }
}
