/*
 * Holds one iOS settings tab as a plain list of group titles, with a title, icon and optional
 * footer view. It raises no change notifications after the constructor copies the given groups in
 * order.
 */
using System.Collections.Generic;
using JallaTro.ViewModels.Item;
using Xamarin.Forms;

namespace JallaTro.ViewModels
{
    public class SettingsTabiOS : List<GroupTitleViewModel>, ISettingsTab
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public View Footer { get; set; }

        public SettingsTabiOS(string title, string icon, IList<GroupTitleViewModel> items, View footer = null)
        {
            Title = title;
            Icon = icon;
            Footer = footer;
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }
}
