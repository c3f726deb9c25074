/*
 * Turns content entries into list item view models and maps icon image paths to font-icon labels.
 * GetItems walks the entries lazily and picks a view model type by each entry's ContentName. It
 * copies the shared fields and gives every item the same blue color from ResourcesManager. GetItem
 * and the params overload both feed into that one loop. ToDtIcon, used by most branches, resolves
 * a label by matching the end of the image path, then of the fallback path, against IconMap.
 */
using JallaTro.Controls;
using JallaTro.Data.Types;
using JallaTro.Localization;
using JallaTro.Resources;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JallaTro.ViewModels.Item
{
    /// <summary>
    /// Extension methods on ContentEntry sequences and strings; the static constructor fills
    /// IconMap before any of them can run.
    /// </summary>
    public static class Extension
    {
        /// <summary>
        /// Keys are file-name endings, not whole paths, and several keys share one label, so
        /// "delo.png" and "roadworks.png" both give road_works.
        /// </summary>
        private static readonly IDictionary<string, Lanvatec.AppXam.Controls.DtLabelNames> IconMap;

        static Extension()
        {
            IconMap = new Dictionary<string, Lanvatec.AppXam.Controls.DtLabelNames>
            {
                { "contentBurja.png", Lanvatec.AppXam.Controls.DtLabelNames.contentBurja },
                { "contentKamere.png", Lanvatec.AppXam.Controls.DtLabelNames.contentKamere },
                { "contentMejniprehodi.png", Lanvatec.AppXam.Controls.DtLabelNames.contentMejniprehodi },
                { "contentPocivalisca.png", Lanvatec.AppXam.Controls.DtLabelNames.contentPocivalisca },
                { "contentPotovalnicasi.png", Lanvatec.AppXam.Controls.DtLabelNames.contentPotovalnicasi },
                { "contentDogodki.png", Lanvatec.AppXam.Controls.DtLabelNames.contentDogodki },
                { "delo.png", Lanvatec.AppXam.Controls.DtLabelNames.road_works },
                { "roadworks.png", Lanvatec.AppXam.Controls.DtLabelNames.road_works },
                { "contentDarsgo.png", Lanvatec.AppXam.Controls.DtLabelNames.contentDarsgo},
                { "izlocanje.png", Lanvatec.AppXam.Controls.DtLabelNames.hV },
                { "trucks.png", Lanvatec.AppXam.Controls.DtLabelNames.hV },
                { "nesreca.png", Lanvatec.AppXam.Controls.DtLabelNames.accident },
                { "accident.png", Lanvatec.AppXam.Controls.DtLabelNames.accident },
                { "pocivaliscezaprto.png", Lanvatec.AppXam.Controls.DtLabelNames.closed },
                { "veter.png", Lanvatec.AppXam.Controls.DtLabelNames.contentBurja },
                { "zaprta.png", Lanvatec.AppXam.Controls.DtLabelNames.closed },
                { "zastoj.png", Lanvatec.AppXam.Controls.DtLabelNames.queue },
                { "queue.png", Lanvatec.AppXam.Controls.DtLabelNames.queue },
                { "slippery.png", Lanvatec.AppXam.Controls.DtLabelNames.slippery },
                { "danger-slipped.png", Lanvatec.AppXam.Controls.DtLabelNames.slippery },
                { "ice.png", Lanvatec.AppXam.Controls.DtLabelNames.slippery }
            };
        }

        /// <summary>
        /// The body runs only when the result is enumerated, so the ResourcesManager lookup, and
        /// any failure from a null data sequence, happen on the first MoveNext rather than at the
        /// call. Each entry yields exactly one view model, in input order.
        /// </summary>
        public static IEnumerable<Abstract.IItem<ContentEntry>> GetItems(this IEnumerable<ContentEntry> data)
        {
            // Resolved from the Caliburn.Micro container once per enumeration, not once per entry.
            var rm = Caliburn.Micro.IoC.Get<ResourcesManager>();

            foreach (var item in data)
            {
                // ContentName is compared exactly and case-sensitively; any unmatched name, null
                // included, falls through to the generic description item at the end.
                if (item.ContentName == "kamere" || item.ContentName == "kamere_a" || item.ContentName == "kamere_hr")
                {
                    // Only this branch sets Image, and it uses the remote path rather than
                    // ImagePath.
                    yield return new ItemCameraViewModel
                    {
                        Data = item,
                        DtIcon = ToDtIcon(item.ImagePath, item.ImagePathFallback),
                        DtIconColor = rm.ColorSYRETECBlue,
                        BadgePositioning = item.BadgePositioning,
                        Title = item.Title,
                        TitleColor = rm.ColorSYRETECBlue,
                        Description = item.Description,
                        Image = item.ImagePathRemote,
                        CanAddToFavourites = item.CanAddToFavourites,
                        SourceNoticeText = item.SourceNoticeText,
                        SourceNoticeIcon = item.SourceNoticeIcon,
                        SourceNoticeLink = item.SourceNoticeLink,
                    };
                }
                else if (item.ContentName == "kamere_hu")
                {
                    // This item gets no Image; a tap runs the command below instead.
                    yield return new ItemCameraHuViewModel
                    {
                        Data = item,
                        DtIcon = ToDtIcon(item.ImagePath, item.ImagePathFallback),
                        DtIconColor = rm.ColorSYRETECBlue,
                        BadgePositioning = item.BadgePositioning,
                        Title = item.Title,
                        TitleColor = rm.ColorSYRETECBlue,
                        Description = item.Description,
                        CanAddToFavourites = item.CanAddToFavourites,
                        SourceNoticeText = item.SourceNoticeText,
                        SourceNoticeIcon = item.SourceNoticeIcon,
                        SourceNoticeLink = item.SourceNoticeLink,
                        CmdAction = new Xamarin.Forms.Command(async () =>
                        {
                            // A null, empty or whitespace ExternalUrl makes the tap do nothing;
                            // otherwise the URL is handed to the system launcher.
                            if (!string.IsNullOrWhiteSpace(item.ExternalUrl))
                                await Xamarin.Essentials.Launcher.OpenAsync(new Uri(item.ExternalUrl));
                        }),
                    };
                }
                else if (item.ContentName == "kamereGroup")
                {
                    // Group entries ignore both image paths, always show the camera icon and carry
                    // no description.
                    yield return new ItemViewModel<ContentEntry>
                    {
                        Data = item,
                        DtIcon = Lanvatec.AppXam.Controls.DtLabelNames.contentKamere,
                        DtIconColor = rm.ColorSYRETECBlue,
                        BadgePositioning = item.BadgePositioning,
                        Title = item.Title,
                        TitleColor = rm.ColorSYRETECBlue,
                        CanAddToFavourites = item.CanAddToFavourites,
                        SourceNoticeText = item.SourceNoticeText,
                        SourceNoticeIcon = item.SourceNoticeIcon,
                        SourceNoticeLink = item.SourceNoticeLink,
                    };
                }
                else if (item.ContentName == "pocivalisca")
                {
                    yield return new ItemPocivalisceViewModel
                    {
                        Data = item,
                        DtIcon = ToDtIcon(item.ImagePath, item.ImagePathFallback),
                        DtIconColor = rm.ColorSYRETECBlue,
                        BadgePositioning = item.BadgePositioning,
                        Title = item.Title,
                        TitleColor = rm.ColorSYRETECBlue,
                        CanAddToFavourites = item.CanAddToFavourites,
                        SourceNoticeText = item.SourceNoticeText,
                        SourceNoticeIcon = item.SourceNoticeIcon,
                        SourceNoticeLink = item.SourceNoticeLink,
                    };
                }
                else if (item.ContentName == "burja")
                {
                    // BindedData is cast with as, so anything that is not a Feature<Burja> reaches
                    // GetBadges as null.
                    yield return new ItemBurjaViewModel
                    {
                        Data = item,
                        DtIcon = ToDtIcon(item.ImagePath, item.ImagePathFallback),
                        DtIconColor = rm.ColorSYRETECBlue,
                        Badges = Burja.GetBadges(item.BindedData as Feature<Burja>),
                        BadgePositioning = item.BadgePositioning,
                        Title = item.Title,
                        TitleColor = rm.ColorSYRETECBlue,
                        CanAddToFavourites = item.CanAddToFavourites,
                        SourceNoticeText = item.SourceNoticeText,
                        SourceNoticeIcon = item.SourceNoticeIcon,
                        SourceNoticeLink = item.SourceNoticeLink,
                    };
                }
                else if (item.ContentName == "potovalnicasi")
                {
                    // Unlike the other branches, this one sets no badge positioning and no
                    // description, and it hides the right arrow.
                    yield return new ItemPotovalniCasViewModel
                    {
                        Data = item,
                        DtIcon = ToDtIcon(item.ImagePath, item.ImagePathFallback),
                        DtIconColor = rm.ColorSYRETECBlue,
                        Title = item.Title,
                        TitleColor = rm.ColorSYRETECBlue,
                        CanAddToFavourites = item.CanAddToFavourites,
                        SourceNoticeText = item.SourceNoticeText,
                        SourceNoticeIcon = item.SourceNoticeIcon,
                        SourceNoticeLink = item.SourceNoticeLink,
                        AdditionalInfoUrl = item.AdditionalInfoUrl,
                        ShowRightArrow = false
                    };
                }
                else
                {
                    // Only the fallback item also gets the raw ImagePath as Icon and the entry's
                    // own line-break mode for the description.
                    yield return new ItemDescriptionViewModel<ContentEntry>
                    {
                        Data = item,
                        Icon = item.ImagePath,
                        DtIcon = ToDtIcon(item.ImagePath, item.ImagePathFallback),
                        DtIconColor = rm.ColorSYRETECBlue,
                        BadgePositioning = item.BadgePositioning,
                        Title = item.Title,
                        TitleColor = rm.ColorSYRETECBlue,
                        Description = item.Description,
                        DescriptionLineBreakMode = item.DescriptionLineBreakMode,
                        CanAddToFavourites = item.CanAddToFavourites,
                        SourceNoticeText = item.SourceNoticeText,
                        SourceNoticeIcon = item.SourceNoticeIcon,
                        SourceNoticeLink = item.SourceNoticeLink,
                        AdditionalInfoUrl = item.AdditionalInfoUrl,
                    };
                }
            }
        }

        /// <summary>
        /// The entry goes through the params overload as a one-element array; since every entry
        /// yields exactly one item, this returns that entry's view model rather than null.
        /// </summary>
        public static Abstract.IItem<ContentEntry> GetItem(this ContentEntry data)
        {
            return GetItems(data).FirstOrDefault();
        }

        /// <summary>
        /// Lets callers pass entries directly; the array is handed on and enumerated lazily by the
        /// main overload.
        /// </summary>
        public static IEnumerable<Abstract.IItem<ContentEntry>> GetItems(params ContentEntry[] data)
        {
            return GetItems(data.AsEnumerable());
        }

        /// <summary>
        /// Tries the primary path, then the fallback, then gives up. For example,
        /// ("img/zastoj.png", anything) gives queue, ("a.jpg", "b/ice.png") gives slippery, and
        /// (null, "a.jpg") gives closed.
        /// </summary>
        public static Lanvatec.AppXam.Controls.DtLabelNames ToDtIcon(this string icon, string fallbackIcon)
        {
            var map = GetFromDictionary(icon);
            if (map != null)
                return map.Value;

            var fallbackMap = GetFromDictionary(fallbackIcon);
            if (fallbackMap != null)
                return fallbackMap.Value;

            // closed doubles as the default, so an unrecognised icon shows the same label as a
            // closed one.
            return Lanvatec.AppXam.Controls.DtLabelNames.closed;

        }

        /// <summary>
        /// Null or empty input returns null so the caller moves on to the fallback. Otherwise the
        /// first IconMap key, in the dictionary's enumeration order, that the path ends with wins;
        /// "x/accident.png" matches "accident.png".
        /// </summary>
        private static Lanvatec.AppXam.Controls.DtLabelNames? GetFromDictionary(string icon)
        {
            if (string.IsNullOrEmpty(icon))
                return null;

            foreach (var kv in IconMap)
                if (icon.EndsWith(kv.Key))
                    return kv.Value;

            return null;
        } 
    }
}
