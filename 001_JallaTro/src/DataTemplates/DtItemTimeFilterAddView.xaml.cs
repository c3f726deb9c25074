/*
 * Grid-based data template whose layout comes entirely from its XAML, which the constructor loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DtItemTimeFilterAddView : Grid
	{
		public DtItemTimeFilterAddView()
		{
			InitializeComponent();
		}
	}
}
