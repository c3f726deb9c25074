/*
 * Entry with a bindable HasOutline flag, false by default and bound two-way unless a binding says
 * otherwise; the control itself only stores the value.
 */
using Xamarin.Forms;

namespace JallaTro.Controls
{
    public class DTEntry : Entry
    {
        public static BindableProperty HasOutlineProperty =
            BindableProperty.Create(nameof(HasOutline), typeof(bool), typeof(DTEntry), default(bool), BindingMode.TwoWay);

        public bool HasOutline
        {
            get { return (bool)GetValue(HasOutlineProperty); }
            set { SetValue(HasOutlineProperty, value); }
        }
    }
}
