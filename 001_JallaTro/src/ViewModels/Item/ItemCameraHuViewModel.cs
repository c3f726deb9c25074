/*
 * A description item type that GetItems builds for one camera content name; it adds no members.
 */
using JallaTro.Resources;
using FFImageLoading;
using Lanvatec.AppXam.CaliburnMicro;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace JallaTro.ViewModels.Item
{
    public class ItemCameraHuViewModel : ItemDescriptionViewModel<ContentEntry>
    {
        
        public ItemCameraHuViewModel()
        {
        }

    }
}
