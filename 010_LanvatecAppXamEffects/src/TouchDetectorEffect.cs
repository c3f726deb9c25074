/*
 * Routes a touch-detection effect by its resolve name and carries a TapStartCommand; the second
 * constructor sets that command after the routing base call.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Effects
{
    public class TouchDetectorEffect : RoutingEffect
    {
        public ICommand TapStartCommand { get; set; }

        public TouchDetectorEffect()
            : base("Lanvatec.AppXam.Effects.TouchDetectorEffect")
        {
        }

        public TouchDetectorEffect(ICommand tapStartCommand) : this()
        {
            TapStartCommand = tapStartCommand;
        }
    }
}
