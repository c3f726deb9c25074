/*
 * Defines the bindable contract for list rows: identity, icons in two label fonts, title styling,
 * badges, colors, padding, commands, reorder state and swipe items. The interfaces extend
 * INotifyPropertyChanged, so implementers can raise change events for the settable members.
 * IItemDescription adds a description line with its own color, font attributes and line break
 * mode. IItem<T> adds a typed Data payload, and the generic description interface combines both.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using JallaTro.Views.Other.SwipeItems;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.Abstract
{
    /// <summary>
    /// Selection and move state come from ISelected, and the move-up and move-down commands come
    /// from ITouchActionReorder, so every row carries both.
    /// </summary>
    public interface IItem : ISelected, ITouchActionReorder, INotifyPropertyChanged
    {
        public string Id { get; set; }
        public string Icon { get; set; }

        public string IconFallback { get; }

        public string Title { get; }

        public string Notice { get; }

        public bool ShowRightArrow { get; }

        public bool ShowSeparator { get; set; }

        public Color BorderColor { get; }

        public Color TitleColor { get; set; }

        public double TitleSize { get; }

        public double TitleRowHeight { get; }

        public FontAttributes TitleFontAttributes { get; set; }

        public LineBreakMode TitleLineBreakMode { get; set; }

        public DtLabelNames DtIcon { get; set; }

        public Color DtIconColor { get; set; }

        public FontAttributes DtIconFontAttributes { get; }

        public FaLabelNames FaIcon { get; }

        public Color FaIconColor { get; }

        public FontAttributes FaIconFontAttributes { get; }

        public IList<Badge> Badges { get; set; }

        public BadgePositioning BadgePositioning { get; set; }

        public double BadgeWidth { get; set; }

        public Color BackgroundColor { get; set; }

        public Thickness Padding { get; set; }

        /// <summary>
        /// Parent is typed as object, so callers must cast it before they can use its members.
        /// </summary>
        public object Parent { get; }

        public ICommand ActionSheet { get; }

        public ICommand CmdAction { get; set; }

        public ICommand CmdRemove { get; set; }

        public bool HasAddButton { get; }

        public bool IsVisibleReorder { get; }

        public bool CanAddToFavourites { get; }

        public IList<DTSwipeItemView> SwipeItems { get; }
    }

    /// <summary>
    /// Listing ISelected, ITouchActionReorder and INotifyPropertyChanged again adds no members,
    /// because IItem already brings them in.
    /// </summary>
    public interface IItemDescription : IItem, ISelected, ITouchActionReorder, INotifyPropertyChanged
    {
        public string Description { get; }

        public Color DescriptionColor { get; set; }

        public FontAttributes DescriptionFontAttributes { get; }

        public LineBreakMode DescriptionLineBreakMode { get; set; }
    }
    
    /// <summary>
    /// The class constraint limits T to reference types, so Data can hold null.
    /// </summary>
    public interface IItem<T> : IItem, ISelected, ITouchActionReorder, INotifyPropertyChanged where T : class
    {
        T Data { get; set; }
    }

    /// <summary>
    /// Description item carrying a typed payload in Data.
    /// </summary>
    public interface IItemDescription<T> : IItemDescription, IItem<T> where T : class
    {
    }
}
