/*
 * Xamarin.Forms content view whose constructor only loads its XAML layout.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;

namespace JallaTro.Views.Other
{
    public partial class FreerideView : ContentView
    {
		public FreerideView()
		{
			// Named XAML elements stay null until this runs.
			InitializeComponent();
		}
    }
}
