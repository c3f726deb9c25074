/*
 * Single-selection list that turns a tap into a command: a selected IItem runs its CmdAction with
 * a null parameter, then the selection is cleared so the same item can be tapped again.
 */
using System;
using JallaTro.Abstract;
using Xamarin.Forms;

namespace JallaTro.Controls
{
    public class SwipeListView : CollectionView
    {

        public SwipeListView() : base()
        {
            this.SelectionMode = SelectionMode.Single;

            this.SelectionChanged += (s, e) =>
            {
                if (this.SelectedItem is IItem item
                    && item.CmdAction != null)
                {
                    item.CmdAction.Execute(null);
                }
                // Clearing raises SelectionChanged once more with a null item, which the type
                // check above skips.
                this.SelectedItem = null;
            };
        }

    }
}
