/*
 * Maps a priority to one of four palette colours, fetching the ResourcesManager from the IoC
 * container on each call. Any priority other than OnEvent, Info and Warning, including values
 * outside the enum, gets ColorRed.
 */
using Caliburn.Micro;
using JallaTro.Resources;
using Xamarin.Forms;

namespace JallaTro.Data.DTO.ServiceArea
{
    /// <summary>
    /// Colour of an event notification priority, from the current theme palette.
    /// </summary>
    public static class ServiceAreaPriorityExtensions
    {
        public static Color ToColor(this ServiceAreaPriorityEnum priority)
        {
            var resources = IoC.Get<ResourcesManager>();
            switch (priority)
            {
                case ServiceAreaPriorityEnum.OnEvent:
                    return resources.ColorOrangeLineEvent;
                case ServiceAreaPriorityEnum.Info:
                    return resources.ColorBlue;
                case ServiceAreaPriorityEnum.Warning:
                    return resources.ColorOrange;
                default:
                    return resources.ColorRed;
            }
        }
    }
}
