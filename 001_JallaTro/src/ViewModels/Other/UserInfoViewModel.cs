/*
 * Builds a user profile page with three collapsible groups: the user's own content items, their
 * routes and a user entity read over HTTP, each shown as JSON. On activation it first gathers
 * content entries that match the features in UserData, loading type data through the
 * DataAggregator when it is missing. It then publishes MessageGetAllRoutes on a background thread
 * and fetches the entity from the UcUrl setting. Routes come back separately through Handle, which
 * replaces MyRoutes and puts the count into its title. FilterProperties prunes the JSON: routes
 * drop a hide list, while the entity keeps only an allow list.
 */
using Caliburn.Micro;
using JallaTro.Localization.Manager;
using JallaTro.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lanvatec.AppXam.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using JallaTro.Settings;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Aggregators.PublishTypes.Register;
using Lanvatec.AppXam.HttpClient;
using JallaTro.Data.Routes;
using Lanvatec.AppXam.Controls;
using JallaTro.Data.Types.Content;
using JallaTro.Data.UserRoute;
using JallaTro.Data.DTO;

namespace JallaTro.ViewModels.Other
{
    public class UserInfoViewModel : RScreen, IHandle<MessageDataAllRoutes>
    {
        #region Binds

        public ICommand CollapseCommand
        {
            // Each read builds a new Command, which forwards its command parameter to
            // SwitchGroupState.
            get => new Command(i => SwitchGroupState(i));
        }

        private bool myContentVisible;
        public bool MyContentVisible
        {
            set
            {
                myContentVisible = value;
                NotifyOfPropertyChange(() => MyContentVisible);
                NotifyOfPropertyChange(() => MyContentStateIcon);
            }
            get => myContentVisible;
        }

        /// <summary>
        /// Each item is the BindedData of a matched content entry, converted to a JObject.
        /// </summary>
        private IList<JObject> myContent;
        public IList<JObject> MyContent
        {
            set
            {
                myContent = value;
                NotifyOfPropertyChange(() => MyContent);
            }
            get => myContent;
        }

        private string myContentTitle;
        public string MyContentTitle
        {
            set
            {
                myContentTitle = value;
                NotifyOfPropertyChange(() => MyContentTitle);
            }
            get => myContentTitle;
        }

        /// <summary>
        /// Up arrow when expanded and down arrow when collapsed; this is computed on each read,
        /// which is why every visibility setter also raises a change for its icon property.
        /// </summary>
        public FaLabelNames MyContentStateIcon => MyContentVisible ? iconExpanded : iconCollapsed;

        private bool myRoutesVisible;
        public bool MyRoutesVisible
        {
            set
            {
                myRoutesVisible = value;
                NotifyOfPropertyChange(() => MyRoutesVisible);
                NotifyOfPropertyChange(() => MyRoutesStateIcon);
            }
            get => myRoutesVisible;
        }

        /// <summary>
        /// Route objects with the routesHideProperties already removed.
        /// </summary>
        private IList<JObject> myRoutes;
        public IList<JObject> MyRoutes
        {
            set
            {
                myRoutes = value;
                NotifyOfPropertyChange(() => MyRoutes);
            }
            get => myRoutes;
        }

        private string myRoutesTitle;
        public string MyRoutesTitle
        {
            set
            {
                myRoutesTitle = value;
                NotifyOfPropertyChange(() => MyRoutesTitle);
            }
            get => myRoutesTitle;
        }

        public FaLabelNames MyRoutesStateIcon => MyRoutesVisible ? iconExpanded : iconCollapsed;

        private bool ucUserEntityVisible;
        public bool UcUserEntityVisible
        {
            set
            {
                ucUserEntityVisible = value;
                NotifyOfPropertyChange(() => UcUserEntityVisible);
                NotifyOfPropertyChange(() => UcUserEntityStateIcon);
            }
            get => ucUserEntityVisible;
        }

        /// <summary>
        /// Indented JSON text of the filtered entity, bound as a string rather than as a JObject.
        /// </summary>
        private string ucUserEntityJson;
        public string UcUserEntityJson
        {
            set
            {
                ucUserEntityJson = value;
                NotifyOfPropertyChange(() => UcUserEntityJson);
            }
            get => ucUserEntityJson;
        }

        private string ucUserEntityTitle;
        public string UcUserEntityTitle
        {
            set
            {
                ucUserEntityTitle = value;
                NotifyOfPropertyChange(() => UcUserEntityTitle);
            }
            get => ucUserEntityTitle;
        }

        public FaLabelNames UcUserEntityStateIcon => UcUserEntityVisible ? iconExpanded : iconCollapsed;

        #endregion

        private Settings.Settings _settings;
        private DataAggregator _dataAggregator;
        
        private FaLabelNames iconCollapsed = FaLabelNames.fa_thin_arrow_down;
        private FaLabelNames iconExpanded = FaLabelNames.fa_thin_arrow_up;

        /// <summary>
        /// A dotted name targets a property of a nested object, so "Routing.PathDescription"
        /// removes PathDescription inside Routing and keeps Routing itself.
        /// </summary>
        private IList<string> routesHideProperties = new List<string>() { "Icon", "MapShow", "_hash", "Routing.PathGeometryDescription", "Routing.PathDescription" };
        /// <summary>
        /// An allow list used with show set to true: every top-level entity property not named here
        /// is removed. For example, Email is kept and any other unlisted name is dropped.
        /// </summary>
        private IList<string> ucUserEntityDisplayProperties = new List<string>() 
        {
            "ActiveRoles", "CreatedBy", "CreatedTS", "LastLoginTS", "LastRefreshTS", "IsExternal", "Devices", "AllRoles", "DogodkiSplosnoSettings",
            "EntityId", "Email", "Name", "Gender", "Language", "EnableNotifications", "NotificationSources", "NotificationTargets", "IsRegistrationConfirmed"
        };

        /// <summary>
        /// The titles start without counts; the loaders append the counts later.
        /// </summary>
        public UserInfoViewModel(
            IEventAggregator eventAggregator,
            Settings.Settings settings,
            DataAggregator dataAggregator
        ) : base(eventAggregator, LocalizationManager.Localize("UserInfoView"))
        {
            _settings = settings;
            _dataAggregator = dataAggregator;
            MyContentTitle = LocalizationManager.Localize("UserInfoView_MyContent");
            MyRoutesTitle = LocalizationManager.Localize("UserInfoView_MyRoutes");
            UcUserEntityTitle = LocalizationManager.Localize("UserInfoView_UcUserEntity");
        }

        /// <summary>
        /// The parameter is cast to string, so the view must pass the group index as text. "0"
        /// toggles content, "1" toggles routes, "2" toggles the entity, and any other number or
        /// unparsable text does nothing.
        /// </summary>
        private void SwitchGroupState(object group)
        {
            var intGroup = -1;
            if (Int32.TryParse((string) group, out intGroup))
            {
                if (intGroup == 0) MyContentVisible = !MyContentVisible;
                if (intGroup == 1) MyRoutesVisible = !MyRoutesVisible;
                if (intGroup == 2) UcUserEntityVisible = !UcUserEntityVisible;
            }
        }

        /// <summary>
        /// The steps run in order: the content load is awaited, the routes request is sent, and
        /// then the entity fetch is awaited. base.OnActivate runs only after both awaited loads
        /// finish.
        /// </summary>
        protected override async void OnActivate()
        {
            await FetchUserContent();
            // Nothing is awaited here; MyRoutes is filled only when a MessageDataAllRoutes reaches
            // Handle.
            _eventAggregator.PublishOnBackgroundThread(new MessageGetAllRoutes());
            await FetchUcUserEntity();
            base.OnActivate();
        }

        private async Task FetchUserContent()
        {
            // If no UserData is registered, the method returns before changing the title or the
            // list, so the previous content stays.
            var userData = IoC.Get<UserData>();
            var all = new List<JObject>();
            if (userData == null) return;

            var registerTypes = _dataAggregator.GetRegisteredTypes();
            // Each feature is matched by ContentName to the first registered type, then by Id to
            // an entry of that type. Features without a matching type or entry are skipped.
            foreach (ContentPostFormat item in userData.Moje.features)
            {
                var type = registerTypes.Where(e => e.ContentName.Equals(item.properties.ContentName)).FirstOrDefault();
                if(type != null)
                {
                    if (type.Data == null) await _dataAggregator.RegisterTypeDataFromDbNew(type);
                    // This second fallback runs only if loading from the database still left Data
                    // null.
                    if (type.Data == null) await _dataAggregator.FetchNewDataForType(type);

                    // The ?. guards against ContentEntrys still being null after both loads.
                    var content = type?.ContentEntrys?.Where(x => x.Id == item.properties.Id).FirstOrDefault();
                    if (content != null) all.Add(JObject.FromObject(content.BindedData));
                }
            }

            // With three matched entries the title becomes the localized text followed by " (3)".
            MyContentTitle = $"{LocalizationManager.Localize("UserInfoView_MyContent")} ({all.Count})";
            MyContent = all.ToList();
        }

        public void Handle(MessageDataAllRoutes message)
        {
            // A null message or route list is ignored, so the previous routes and title remain.
            if (message?.Routes == null) return;
            IList<JObject> all = new List<JObject>();

            foreach (UserRouteLegacy item in message.Routes)
            {
                var json = JObject.FromObject(item);
                if (json != null)
                {
                    // Filtering happens in place before the object is added, so bound route
                    // objects never carry the hidden properties.
                    FilterProperties(json, routesHideProperties);
                    all.Add(json);
                }
            }

            MyRoutesTitle = $"{LocalizationManager.Localize("UserInfoView_MyRoutes")} ({all.Count})";
            MyRoutes = all.ToList();
        }

        private async Task FetchUcUserEntity()
        {
            var url = $"{_settings.UcUrl}/user/user";
            var httpClient = IoC.Get<RHttpClient>();
            var data = await httpClient.GetJsonAsync<UCUserEntityDTO>(url);

            // When the request yields null, the earlier entity JSON and title stay unchanged.
            if(data != null)
            {
                var json = JObject.FromObject(data);
                if (json != null)
                {
                    FilterProperties(json, ucUserEntityDisplayProperties, true);
                    // The title is reset to the plain localized text with no count.
                    UcUserEntityTitle = LocalizationManager.Localize("UserInfoView_UcUserEntity");
                    UcUserEntityJson = JsonConvert.SerializeObject(json, Formatting.Indented);
                }
            }
        }

        /// <summary>
        /// Modifies obj in place and also returns it; Handle and FetchUcUserEntity ignore the
        /// return value and rely on the in-place change.
        /// </summary>
        private JObject FilterProperties(JObject obj, IList<string> props, bool show = false)
        {
            // When show is false, listed names are removed; when show is true, unlisted names are
            // removed. ToList snapshots the properties before the lazy Where runs, so removing
            // from obj in the loop does not change the sequence being enumerated.
            var removeProps = obj.Properties().ToList().Select(x => x.Name).Where(x => props.Contains(x) == !show);
            foreach (var name in removeProps)
                obj.Remove(name);
            
            var subProps = props.Where(x => x.Contains('.'));
            foreach (var prop in subProps)
            {
                var subObjName = prop.Substring(0, prop.IndexOf('.'));
                var subToken = obj.Property(subObjName)?.Value;
                // JObject.FromObject builds a new object from the token, so the filtered result
                // has to be written back to obj below. Missing values and JSON nulls are skipped.
                var subObj = subToken == null || subToken.Type == JTokenType.Null ? null : JObject.FromObject(subToken);
                // For "Routing.PathDescription" this gives subObjName "Routing" and subProp
                // "PathDescription"; a deeper name such as "A.B.C" recurses with "B.C".
                var subProp = prop.Substring(subObjName.Length + 1);

                if (subObj != null)
                    obj[subObjName] = FilterProperties(subObj, new List<string>() { subProp }, show);
            }

            return obj;
        }
    }
}
