/*
 * Lets the user pick weekdays for a notification time. Setting Parameter builds one DayData row
 * per Day value, with each row's switch state taken from its flag. On deactivation the rows are
 * written back into Parameter.Days as bit flags.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using System.Linq;
using System.Runtime.CompilerServices;
using JallaTro.Data.DTO;
using JallaTro.Localization.Manager;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.ViewModels.NotificationSettings
{
    /// <summary>
    /// One row in the day list. NotificationsEnabled raises change notification so that a bound
    /// switch stays in sync.
    /// </summary>
    public class DayData : PropertyChangedBase
    {
        public string Title { get; set; }
        
        private bool notificationsEnabled;

        public bool NotificationsEnabled
        {
            get => notificationsEnabled;
            set => Set(ref notificationsEnabled, value);
        }
    }
    
    public class TimeFilterDaySelectorViewModel : RScreen
    {
        private NotificationTimeDTO parameter;

        public NotificationTimeDTO Parameter
        {
            get => parameter;
            set
            {
                if (Set(ref parameter, value))
                {
                    // Rows follow the order that Enum.GetValues returns, which is sorted by the
                    // underlying value. Each title is the localized name of the day.
                    Items =
                        ((Day[])Enum.GetValues(typeof(Day))).OfType<Day>().Select(day => new DayData()
                        {
                            Title = LocalizationManager.Localize(day.ToString()),
                            NotificationsEnabled = Parameter.Days.HasFlag(day) 
                        }).ToList<object>();
                }
            }
        }
        
        private IList<object> items;
        
        public IList<object> Items
        {
            get => items;
            set => Set(ref items, value);
        }

        public TimeFilterDaySelectorViewModel(IEventAggregator eventAggregator) : base(eventAggregator, LocalizationManager.Localize("TimeFilterDaySelectorView"))
        {
        }

        protected override void OnDeactivate(bool close)
        {
            for (var i = 0; i < Items.Count; i++)
            {
                var item = Items[i] as DayData;
                // Row i maps to the flag 2^i, so row 0 is 1 and row 3 is 8. This works only if
                // Day's values are single bits in the same order as the rows.
                var day = (Day)Math.Pow(2, i);
                
                // Sets or clears that single bit and leaves the other days unchanged. The loop
                // runs before base deactivation, so Parameter is updated first.
                if (item.NotificationsEnabled)
                    Parameter.Days |= day;
                else
                    Parameter.Days &= ~day;
            }
            
            base.OnDeactivate(close);
        }

        public void OnItemTapped(object sender)
        {
            // Clearing the selection stops the tapped row from staying highlighted.
            if (sender is ListView lv)
                lv.SelectedItem = null;
        }
    }
}
