/*
 * Maps notification sources to settings icons in two forms. ToDtIcon picks a font label for the
 * four listed sources and dt_default for any other. ToIcon gives the theme's image path only for
 * KontraVoznja and null for every other source.
 */
using Caliburn.Micro;
using JallaTro.Resources;
using Lanvatec.AppXam.Controls;

namespace JallaTro.Data.DTO
{
    /// <summary>
    /// Settings icons of the notification sources: a font icon, or an image file where the theme
    /// gives one.
    /// </summary>
    public static class NotificationSourceExtensions
    {
        public static DtLabelNames ToDtIcon(this UCUserEntityDTO.NotificationSourceEnum source)
        {
            switch (source)
            {
                case UCUserEntityDTO.NotificationSourceEnum.DogodkiNaPoti:
                    return DtLabelNames.dt_dogodki_na_poti;
                case UCUserEntityDTO.NotificationSourceEnum.PrometnoPorocilo:
                    return DtLabelNames.dt_pomembna_porocila;
                case UCUserEntityDTO.NotificationSourceEnum.PosebnoPrometnoOpozorilo:
                    return DtLabelNames.dt_obvestila;
                case UCUserEntityDTO.NotificationSourceEnum.PrometnaNapoved:
                    return DtLabelNames.dt_tedensko_porocilo;
                default:
                    return DtLabelNames.dt_default;
            }
        }

        /// <summary>
        /// The ResourcesManager is fetched from the IoC container on each call rather than held, so
        /// the returned path is whatever the manager reports at that moment.
        /// </summary>
        public static string ToIcon(this UCUserEntityDTO.NotificationSourceEnum source) =>
            source == UCUserEntityDTO.NotificationSourceEnum.KontraVoznja ? IoC.Get<ResourcesManager>().KontraVoznjaSettingsIcon : null;
    }
}
