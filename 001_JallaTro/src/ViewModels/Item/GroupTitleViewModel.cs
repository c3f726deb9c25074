/*
 * Two observable collections of items that also carry group header data (Title, Padding,
 * Separator, Height) for IGroup: one for IItem<T> and one for untyped IItem. The header properties
 * are plain fields without change notification, so changes made after binding are not announced;
 * only the item collection itself raises change events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JallaTro.Abstract;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Item
{
    /// <summary>
    /// Generic form holding IItem&lt;T&gt;, where T must be a reference type.
    /// </summary>
    public class GroupTitleViewModel<T> : ObservableCollection<IItem<T>>, IGroup where T : class
    {
        String _title;
        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }

        Thickness _padding;
        public Thickness Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        SeparatorVisibility _separator;
        public SeparatorVisibility Separator
        {
            get { return _separator; }
            set { _separator = value; }
        }

        /// <summary>
        /// Height starts at -1 until a caller assigns a value.
        /// </summary>
        int _height = -1;
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Items are added one by one in the order the sequence yields them. A null sequence throws
        /// a NullReferenceException in the foreach.
        /// </summary>
        public GroupTitleViewModel(String title, IEnumerable<IItem<T>> items)
        {
            Title = title;

            foreach (var i in items)
                Add(i);
        }
    }

    /// <summary>
    /// Non-generic counterpart of the class above, for untyped IItem, with the same header fields
    /// and constructor.
    /// </summary>
    public class GroupTitleViewModel : ObservableCollection<IItem>, IGroup
    {
        String _title;
        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }

        Thickness _padding;
        public Thickness Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        SeparatorVisibility _separator;
        public SeparatorVisibility Separator
        {
            get { return _separator; }
            set { _separator = value; }
        }

        int _height = -1;
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public GroupTitleViewModel(String title, IEnumerable<IItem> items)
        {
            Title = title;

            foreach (var i in items)
                Add(i);
        }
    }
}
