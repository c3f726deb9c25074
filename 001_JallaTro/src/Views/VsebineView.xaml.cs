/*
 * Declares two Xamarin.Forms views: one built from compiled XAML, and a ListContentView subclass
 * that adds no behaviour.
 */
using JallaTro.Abstract;
using JallaTro.Converters;
using JallaTro.DataTemplates;
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VsebineView : RContentView
    {
        public VsebineView()
        {
            // Loads the paired XAML markup; named elements stay null until this runs.
            InitializeComponent();
        }
    }

    public class MojeView : ListContentView
    {
        public MojeView() { }
    }
}
