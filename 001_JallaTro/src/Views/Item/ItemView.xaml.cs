/*
 * Empty content view with only a parameterless constructor.
 */
using Lanvatec.AppXam.Controls;
using Caliburn.Micro;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Item
{
	public class ItemView : ContentView 
	{
		public ItemView ()
		{

		}
	}
}
