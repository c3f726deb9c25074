/*
 * A screen view model that keeps a UserEventCollection in its bindable Parameter property and
 * passes the event aggregator and the localized "DogodkiNaPotiView" string to its RScreen base; it
 * has no other logic.
 */
using Caliburn.Micro;
using JallaTro.Data.UserRoute;
using JallaTro.Localization.Manager;
using Lanvatec.AppXam.Pages;

namespace JallaTro.ViewModels.Other
{
    public class DogodkiNaPotiViewModel : RScreen
    {
        #region Binds

        private UserEventCollection _parameter;
        public UserEventCollection Parameter
        {
            set => Set(ref _parameter, value);
            get => _parameter;
        }

        #endregion

        public DogodkiNaPotiViewModel(
            IEventAggregator eventAggregator
        ) : base(eventAggregator, LocalizationManager.Localize("DogodkiNaPotiView"))
        { }
    }
}
