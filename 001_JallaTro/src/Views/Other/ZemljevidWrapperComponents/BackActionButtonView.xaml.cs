/*
 * Grid view that runs the caller's command whenever its Container element is tapped.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other.ZemljevidWrapperComponents
{
    public partial class BackActionButtonView : Grid
    {
        public BackActionButtonView(ICommand command)
        {
            InitializeComponent();
            // InitializeComponent must run first so Container exists before the tap recognizer is
            // attached.
            Container.GestureRecognizers.Add(new TapGestureRecognizer { Command = command });
        }
    }
}
