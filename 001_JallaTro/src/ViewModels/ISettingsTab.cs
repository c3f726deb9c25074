/*
 * A settings tab is itself a collection of group titles, with its own title, icon and footer view.
 */
using System.Collections.Generic;
using JallaTro.ViewModels.Item;
using Xamarin.Forms;

namespace JallaTro.ViewModels
{
    public interface ISettingsTab : ICollection<GroupTitleViewModel>
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public View Footer { get; set; }
    }
}
