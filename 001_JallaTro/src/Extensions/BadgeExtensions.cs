/*
 * Builds small blue Badge views for entry delays and end dates, taking colors from the
 * ResourcesManager resolved through Caliburn's IoC. The ContentEntry overload unwraps event or
 * work features and hands their Delay string to the string overload, which alone decides whether a
 * badge appears.
 */
using System;
using Caliburn.Micro;
using JallaTro.Data.Types;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using Xamarin.Forms;

namespace JallaTro.Extensions
{
    public static class BadgeExtensions
    {
        /// <summary>
        /// Delo features are handled too, since their properties can be assigned to a Dogodki
        /// variable; any other bound data, including null, gives null.
        /// </summary>
        public static Badge GetDelayBadge(this ContentEntry data)
        {
            Dogodki entryItem = null;
            if (data.BindedData is Feature<Dogodki> feature)
            {
                entryItem = feature.properties;
            }
            else if (data.BindedData is Feature<Delo> deloFeature)
            {
                entryItem = deloFeature.properties;
            }

            if (entryItem != null)
            {
                return entryItem.GetDelayBadge();
            }

            return null;
        }
        public static Badge GetDelayBadge(this Dogodki data)
        {
            return data.Delay.GetDelayBadge();
        }
        /// <summary>
        /// A null, empty or whitespace delay yields no badge; otherwise the delay text is shown as
        /// is, at micro label size.
        /// </summary>
        public static Badge GetDelayBadge(this string delay)
        {
            if (!string.IsNullOrWhiteSpace(delay))
            {
                var resm = IoC.Get<ResourcesManager>();
                return new Badge
                {
                    Text = delay,
                    TextColor = resm.SurfaceColor,
                    TextSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    BackgroundColor = resm.ColorBlue,
                };
            }
            return null;
        }


        /// <summary>
        /// The date is written as day, month and year, each followed by a dot and a space except
        /// the year, without zero padding, and is placed into the localized ValidTo format; unlike
        /// the delay badge, padding is set to zero.
        /// </summary>
        public static Badge GetPredvidenKonecBadge(this DateTime d)
        {
            var resm = IoC.Get<ResourcesManager>();
            return new Badge
            {
                Text = string.Format(LocalizationManager.Localize("ValidTo"), $"{d.Day}. {d.Month}. {d.Year}"),
                TextColor = resm.SurfaceColor,
                TextSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                BackgroundColor = resm.ColorBlue,
                Padding = new Thickness(0),
            };
        }

    }
}
