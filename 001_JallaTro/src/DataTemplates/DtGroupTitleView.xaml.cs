/*
 * Renders a group header: when bound to an IGroup, it copies the group's title in upper case,
 * padding, separator visibility and optional height onto its child views.
 */
using System;
using JallaTro.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DtGroupTitleView : StackLayout
    {
        public DtGroupTitleView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other binding context, including null, leaves the views as they are.
            var data = BindingContext as IGroup;
            if (data != null)
            {
                // A blank title keeps the label's current text.
                if (!string.IsNullOrWhiteSpace(data.Title))
                {
                    Title.Text = data.Title.ToUpper();
                }
                Title.Padding = data.Padding;
                Separator.IsVisible = data.Separator == SeparatorVisibility.Default;

                // A height of -1 skips the assignment, leaving HeightRequest unchanged.
                if (data.Height != -1)
                {
                    HeightRequest = data.Height;
                }
            }
        }
    }
}
