/*
 * Rebuilds the right-side swipe actions from the bound item each time the binding context changes.
 */
using JallaTro.Abstract;
using JallaTro.Views.Other.SwipeItems;
using System.Linq;
using Xamarin.Forms;

namespace JallaTro.DataTemplates
{
    public partial class DtItemPlainSwipeView : SwipeView
    {
        public DtItemPlainSwipeView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is IItem vm)
            {
                // Clear first so actions from an earlier item do not accumulate; a null list
                // leaves none.
                RightItems.Clear();
                // Items go in reversed: a list [A,B,C] is added as C,B,A.
                if(vm.SwipeItems != null)
                    foreach (DTSwipeItemView si in vm.SwipeItems.AsEnumerable().Reverse())
                        RightItems.Add(si);
            }
        }
    }
}
