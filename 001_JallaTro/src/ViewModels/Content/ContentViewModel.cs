/*
 * Describes one content entry as the view-model type it opens, plus an optional display name and
 * icon; the generic subclass takes that type from its type argument.
 */
using System;

namespace JallaTro.ViewModels.Content
{
    public class ContentViewModel
    {
        public ContentViewModel() { }

        public ContentViewModel(Type type)
        {
            ViewModel = type;
        }

        public ContentViewModel(Type type, string icon, string displayName) : this(type, displayName)
        {
            Icon = icon;
        }

        /// <summary>
        /// Reachable only through the three-argument constructor, which chains here and then on to
        /// the type-only one.
        /// </summary>
        ContentViewModel(Type type, string displayName) : this(type)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; set; }

        public string Icon { get; set; }

        public Lanvatec.AppXam.Controls.DtLabelNames DtIcon { get; set; }

        public Type ViewModel { get; set; }
    }

    public class ContentViewModel<T> : ContentViewModel where T : class
    {
        public ContentViewModel() : base(typeof(T)) { }

        public ContentViewModel(string icon, string displayName) : base(typeof(T), icon, displayName) { }
    }
}
