/*
 * Pairs a Xamarin.Forms Rectangle with an ICommand; the constructor sets both properties, and both
 * can still be changed afterwards.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Map.Interfaces
{
    public class ScreenTapCommand
    {
        public Rectangle Position { get; set; }
        public ICommand Command { get; set; }

        public ScreenTapCommand(Rectangle position, ICommand command)
        {
            Position = position;
            Command = command;
        }
    }
}
