/*
 * Holds one Android settings tab as an observable collection of group titles, with a title, icon
 * and optional footer view. The constructor copies each given group in order, so changes after
 * that raise change notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JallaTro.ViewModels.Item;
using Xamarin.Forms;

namespace JallaTro.ViewModels
{
    public class SettingsTabiAndroid : ObservableCollection<GroupTitleViewModel>, ISettingsTab
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public View Footer { get; set; }

        public SettingsTabiAndroid(string title, string icon, IList<GroupTitleViewModel> items, View footer = null)
        {
            Title = title;
            Icon = icon;
            Footer = footer;
            // items must not be null, or the foreach throws before any group is added.
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }
}
