/*
 * Turns a geocoding item into a recent-search row by assigning its display fields and command into
 * the SearchResultItem base. It can also attach one delete swipe action with no padding and square
 * corners.
 */
using System.Collections.Generic;
using JallaTro.Service;
using JallaTro.Views.Other.SwipeItems;
using System.Windows.Input;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Other
{
    public class RecentSearchItem : SearchResultItem
    {
        public RecentSearchItem(IGeoCodingItem item)
        {
            // The item must not be null, because every field is read from it.
            Data = item.Data;
            Title = item.Title;
            TitleColor = item.TitleColor;
            TitleFontAttributes = item.TitleFontAttributes;
            Description = item.Description;
            DescriptionColor = item.DescriptionColor;
            DtIcon = item.DtIcon;
            DtIconColor = item.DtIconColor;
            CmdAction = item.CmdAction;
        }

        public void SetDeleteCommand(ICommand command)
        {
            var swipeItem = DTSwipeItemView.Delete(command);
            swipeItem.BodyPadding = new Thickness(0);
            swipeItem.CornerRadius = 0;
            // Assigns a new one-element list, replacing any earlier swipe items, so repeated calls
            // still leave only one delete action.
            SwipeItems = new List<DTSwipeItemView>() { swipeItem };
        }
    }
}
