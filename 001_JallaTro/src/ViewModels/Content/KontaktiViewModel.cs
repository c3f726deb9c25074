/*
 * Shows a fixed list of five emergency and traffic contacts; tapping an entry opens the phone
 * dialer with its number. One helper builds every entry: it sets colours from the shared resources
 * and wires the tap command. Activating the screen also broadcasts a message that enables the map
 * button.
 */
using Caliburn.Micro;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.ViewModels.Item;
using Lanvatec.AppXam.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace JallaTro.ViewModels.Content
{
    public class KontaktiViewModel : RScreenList<ItemDescriptionViewModel>
    {
        public KontaktiViewModel(IEventAggregator eventAggregator, ResourcesManager resourcesManager)
            : base(eventAggregator, LocalizationManager.Localize("KontaktiView"))
        {
        }

        protected override IEnumerable<ItemDescriptionViewModel> GetItems()
        {
            // Titles are localized when the list is built. The numbers are fixed strings passed as
            // the description and later dialed exactly as written.
            var retVal = new ObservableCollection<ItemDescriptionViewModel>
            {
                GetKontaktItem(LocalizationManager.Localize("KontaktiView_Police"), "113", Lanvatec.AppXam.Controls.DtLabelNames.UserCheck),
                GetKontaktItem(LocalizationManager.Localize("KontaktiView_MedicalAssistance"), "112", Lanvatec.AppXam.Controls.DtLabelNames.Plus),
                GetKontaktItem(LocalizationManager.Localize("KontaktiView_TrafficInformationCentre"), "+386 1 000 00 01", Lanvatec.AppXam.Controls.DtLabelNames.Info),
                GetKontaktItem(LocalizationManager.Localize("KontaktiView_TollInformation"), "080 00 01", Lanvatec.AppXam.Controls.DtLabelNames.CreditCard),
                GetKontaktItem(LocalizationManager.Localize("KontaktiView_HighwayInformation"), "080 00 02", Lanvatec.AppXam.Controls.DtLabelNames.Map2)
            };

            return retVal;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Published on a background thread, so activation does not wait for the map button's
            // handlers.
            _eventAggregator.PublishOnBackgroundThread(new MessageActivateMapButton());
        }

        private ItemDescriptionViewModel GetKontaktItem(string title, string description, Lanvatec.AppXam.Controls.DtLabelNames icon)
        {
            // Colours come from the ResourcesManager resolved from the IoC container on each call.
            var manager = IoC.Get<ResourcesManager>();
            // The icon turns red only when the localized title equals one of two literal titles
            // exactly; any other wording or language keeps the blue resource colour.
            return new ItemDescriptionViewModel
            {
                Title = title,
                TitleColor = manager.ColorSYRETECBlue,
                Description = description,
                DtIcon = icon,
                DtIconColor = title == "Prometne informacije" || title == "Traffic information" ? manager.ColorRed : manager.ColorSYRETECBlue,
                Badges = new List<Badge> {
                    new Badge
                    {
                        // A single navigation badge, drawn in the background colour on red.
                        Icon = Lanvatec.AppXam.Controls.DtLabelNames.Navigation2,
                        TextColor = manager.BackgroundColor,
                        BackgroundColor = manager.ColorRed
                    }
                },
                BadgeWidth = 50,
                ShowRightArrow = false,
                CmdAction = new Command(() =>
                {
                    // Failure to open the dialer, for example on a device that cannot place calls,
                    // is logged with the number and otherwise ignored, so a tap does not crash the
                    // screen.
                    try
                    {
                        PhoneDialer.Open(description);
                    }
                    catch (Exception exc)
                    {
                        logger.Error(exc, $"User could not perform call to number: {description}");
                    }
                })
            };
        }
    }
}
