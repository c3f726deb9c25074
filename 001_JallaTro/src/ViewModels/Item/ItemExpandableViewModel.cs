/*
 * Holds a title and text that a view can show or hide; toggling Visible also flips the chevron
 * icon.
 */
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Item
{

    public class ItemExpandableViewModel : Caliburn.Micro.PropertyChangedBase
    {
        private string title;
        private string text;
        private bool visible;

        public string Title
        {
            get => title;
            set => Set(ref title, value);
        }

        public string Text
        {
            get => text;
            set => Set(ref text, value);
        }

        /// <summary>
        /// Derived from Visible with no field of its own, so views see it change only through the
        /// Visible setter's extra notification.
        /// </summary>
        public FaLabelNames StateIcon
        {
            get {
                if (!Visible)
                    return FaLabelNames.fa_chevron_down;
                else
                    return FaLabelNames.fa_chevron_up;
            }
        }

        public bool Visible
        {
            get => visible;
            // Raises both change events on every assignment, even when the value is unchanged.
            set {
                visible = value;
                NotifyOfPropertyChange(() => Visible);
                NotifyOfPropertyChange(() => StateIcon);
            }
        }

        /// <summary>
        /// A new command is built on each read; every execution toggles Visible.
        /// </summary>
        public System.Windows.Input.ICommand CollapseCommand {
            get {
                return new Command(() => { Visible = !Visible; });
            }
        }
    }
}
