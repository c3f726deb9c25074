/*
 * A Xamarin.Forms grid row that shows an item's icon, title, description, badges and optional
 * separator, reading every value from a binding context that implements IItemDescription. When the
 * binding context changes, OnBindingContextChanged moves the PropertyChanged subscription to the
 * new context and runs the Update methods once. After that, Pc_PropertyChanged reruns only the
 * Update methods tied to the property that changed. The layout is adjusted in code: the columns
 * and spans of Title and Description depend on whether there is an icon and badges, and the
 * separator's margin depends on the current padding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Converters;
using JallaTro.Resources;
using JallaTro.ViewModels;
using JallaTro.ViewModels.Item;
using JallaTro.Views.Item;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.DataTemplates
{
    public partial class DtItemDescriptionPlainView : Grid, IReactFavouriteStatusChange
    {
        /// <summary>
        /// Resolved from the Caliburn.Micro IoC container in the constructor; it supplies the
        /// favourite colours and the fallback description colour.
        /// </summary>
        private readonly ResourcesManager _resourcesManager;
        
        /// <summary>
        /// The context whose PropertyChanged is currently handled, kept so the handler can be
        /// detached when another context is bound.
        /// </summary>
        private INotifyPropertyChanged activeBindingContext;

        /// <summary>
        /// Created only by UpdateSeparator when ShowSeparator is true and reset to null when
        /// removed, so a non-null value means it is in Children.
        /// </summary>
        private Separator _separator;

        /// <summary>
        /// True when the item has an image path, a notice, a DtIcon other than NONE or a FaIcon
        /// other than fa_default; it decides whether Title and Description start in column 1 or
        /// column 0.
        /// </summary>
        private bool HasIcon
        {
            get
            {
                if (BindingContext is IItemDescription vm)
                    return !string.IsNullOrWhiteSpace(vm.Icon) || !string.IsNullOrEmpty(vm.Notice) || vm.DtIcon != DtLabelNames.NONE || vm.FaIcon != FaLabelNames.fa_default;
                return false;
            }
        }

        public DtItemDescriptionPlainView()
        {
			InitializeComponent();
            
            _resourcesManager = IoC.Get<ResourcesManager>();

            // On Android the rows get fixed heights derived from the label height, so a label
            // height of 20 gives a title row of 35 and a description row of 30. Other platforms
            // split the height into two equal star rows.
            if (Device.RuntimePlatform == Device.Android)
            {
                var rowHeight = DtItemHelper.GetLabelHeight();
                
                RowDefinitions.Add(new RowDefinition{Height = rowHeight*1.75});
                RowDefinitions.Add(new RowDefinition{Height = rowHeight*1.5});
            }
            else
            {
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }
            
        }

        /// <summary>
        /// Shared by all instances to turn the item's Icon path into an ImageSource.
        /// </summary>
        private static readonly ImagePathConverter _imagePathConverter = new ImagePathConverter();

        /// <summary>
        /// Colours the icon yellow for a favourite and blue otherwise, and always returns true. A
        /// later DtIconColor change goes through UpdateDtIconColor and replaces this colour.
        /// </summary>
        public bool Refresh(bool isFavourite)
        {
            var color = isFavourite
              ? _resourcesManager.ColorYellow
              : _resourcesManager.ColorSYRETECBlue;

            DtIcon.TextColor = color;

            return true;
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is INotifyPropertyChanged npc)
            {
                if (activeBindingContext != null)
                {
                    activeBindingContext.PropertyChanged -= Pc_PropertyChanged;
                }

                activeBindingContext = npc;
                
                // Removing before adding keeps the handler attached exactly once, even when the
                // same object is bound again.
                activeBindingContext.PropertyChanged -= Pc_PropertyChanged;
                activeBindingContext.PropertyChanged += Pc_PropertyChanged;
            }
            

            if (activeBindingContext is IItemDescription vm)
            {
                // A DtIcon glyph takes precedence and the image source is cleared. Otherwise the
                // glyph is reset to NONE and the image comes from the converted Icon path.
                if (vm.DtIcon != DtLabelNames.NONE)
                {
                    DtIcon.DtIcon = vm.DtIcon;
                    DtIcon.FontAttributes = vm.DtIconFontAttributes;

                    Icon.Source = null;
                }
                else
                {
                    DtIcon.DtIcon = DtLabelNames.NONE;
                    Icon.Source = _imagePathConverter.Convert(vm.Icon, null, null, null) as ImageSource;
                }

                Title.Text = vm.Title;

                // Zero or negative sizes and heights leave the XAML values in place. Bold font
                // attributes are not applied, so Bold acts as the default.
                if (vm.TitleSize > 0) Title.FontSize = vm.TitleSize;
                if (vm.TitleFontAttributes != FontAttributes.Bold) Title.FontAttributes = vm.TitleFontAttributes;
                Title.LineBreakMode = vm.TitleLineBreakMode;
                if (vm.TitleRowHeight > 0) RowDefinitions[0].Height = vm.TitleRowHeight;

                // A wrapping description gets an Auto row, so the row grows with the text instead
                // of keeping its fixed or star height.
                if (vm.DescriptionLineBreakMode == LineBreakMode.WordWrap ||
                    vm.DescriptionLineBreakMode == LineBreakMode.CharacterWrap)
                {
                    RowDefinitions[1].Height = GridLength.Auto;
                }

                if (vm.BadgeWidth > 0)
                {
                    // Column index 2 is the third column, which receives the badge width.
                    ColumnDefinitions[2].Width = vm.BadgeWidth;
                }

                UpdateTitleColor();
                UpdateDtIconColor();
                UpdateDescription();
                UpdateBadges();
                // Passing true makes Color.Default keep the current background on a new binding;
                // later property changes pass false.
                UpdateBackgroundColor(true);

                UpdateIconPositioning();
                UpdatePadding();
                UpdateTitleDescriptionColumnSpan();
                    
                UpdateSeparator();
            }
        }

        /// <summary>
        /// Works from BindingContext rather than sender, and ignores properties not listed here.
        /// </summary>
        private void Pc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindingContext is IItemDescription vm)
            {
                switch (e.PropertyName)
                {
                    case nameof(IItemDescription.DtIcon):
                        DtIcon.DtIcon = vm.DtIcon;
                        UpdateIconPositioning();
                        UpdateTitleDescriptionColumnSpan();
                        break;
                    case nameof(IItemDescription.DtIconColor):
                        UpdateDtIconColor();
                        break;
                    case nameof(IItemDescription.DtIconFontAttributes):
                        DtIcon.FontAttributes = vm.DtIconFontAttributes;
                        break;
                    case nameof(IItemDescription.Title):
                        Title.Text = vm.Title;
                        break;
                    case nameof(IItemDescription.TitleColor):
                        UpdateTitleColor();
                        break;
                    case nameof(IItemDescription.Description):
                        UpdateDescription();
                        break;
                    case nameof(IItemDescription.DescriptionColor):
                        // Sets the colour directly, so Color.Default is applied as it is.
                        // UpdateDescriptionColor instead falls back to TextColor3.
                        Description.TextColor = vm.DescriptionColor;
                        break;
                    // Badges is matched by the name taken from IItem. The same name is raised by
                    // any item.
                    case nameof(IItem.Badges):
                    case nameof(IItemDescription.BadgePositioning):
                        UpdateBadges();
                        UpdateTitleDescriptionColumnSpan();
                        break;
                    case nameof(IItemDescription.BackgroundColor):
                        UpdateBackgroundColor(false);
                        break;
                    case nameof(IItemDescription.Padding):
                        UpdatePadding();
                        break;
                    case nameof(IItemDescription.ShowSeparator): 
                        UpdateSeparator();
                        break;
                }
            }
        }

        /// <summary>
        /// Acts only when ShowSeparator and the presence of _separator disagree, so repeated calls
        /// with an unchanged flag do nothing. The separator spans all three columns and both rows
        /// and sits at the bottom.
        /// </summary>
        private void UpdateSeparator()
        {
            if (BindingContext is IItemDescription vm)
            {
                if (vm.ShowSeparator && _separator == null)
                {
                    _separator = new Separator() { VerticalOptions = LayoutOptions.End };

                    UpdateSeparatorMargin();

                    Grid.SetColumnSpan(_separator, 3);
                    Grid.SetRowSpan(_separator, 2);
                    
                    Children.Add(_separator);
                }
                else if (!vm.ShowSeparator && _separator != null)
                {
                    Children.Remove(_separator);
                    _separator = null;
                }
            }
        }

        private void UpdateSeparatorMargin()
        {
            if (_separator != null)
            {
                // Offsets the grid's own padding. With padding (0, 5, 10, 5) the margin is (50, 0,
                // -10, -4): the line starts 50 from the left edge, reaches the right edge and sits
                // 1 above the bottom edge.
                _separator.Margin = new Thickness(50 - Padding.Left, 0, -Padding.Right, 1 - Padding.Bottom);
            }
        }

        private void UpdateTitleColor()
        {
            if (BindingContext is IItemDescription vm)
            {
                // Color.Default means the colour set in XAML is kept.
                if (vm.TitleColor != Color.Default)
                {
                    Title.TextColor = vm.TitleColor;
                }
            }
        }

        private void UpdateDtIconColor()
        {
            if (BindingContext is IItemDescription vm)
            {
                if (vm.DtIconColor != Color.Default)
                {
                    DtIcon.TextColor = vm.DtIconColor;
                }
            }
        }

        private void UpdateDescription()
        {
            if (BindingContext is IItemDescription vm)
            {
                Description.Text = vm.Description;
                UpdateDescriptionColor();
                Description.FontAttributes = vm.DescriptionFontAttributes;
                
                var mode = vm.DescriptionLineBreakMode;
                Description.LineBreakMode = mode;

                // With an empty or whitespace description, the title spans both rows.
                Grid.SetRowSpan(Title, string.IsNullOrWhiteSpace(vm.Description) ? 2 : 1);
            }
        }
        
        private void UpdateDescriptionColor()
        {
            if (BindingContext is IItemDescription vm)
            {
                Description.TextColor = vm.DescriptionColor != Color.Default ? vm.DescriptionColor : _resourcesManager.TextColor3;
            }
        }

        private void UpdateBackgroundColor(bool newBinding)
        {
            if (BindingContext is IItemDescription vm)
            {
                if (newBinding)
                {
                    if (vm.BackgroundColor != Color.Default) BackgroundColor = vm.BackgroundColor;
                }
                else
                    BackgroundColor = vm.BackgroundColor;
            }
        }
        
        private void UpdatePadding()
        {
            if (BindingContext is IItemDescription vm)
            {
                // The base padding of (0, 5, 10, 5) is added to the item's padding; an item
                // padding of 8 on every side gives (8, 13, 18, 13). The separator margin is then
                // recomputed from the new values.
                Padding = new Thickness(left: 0 + vm.Padding.Left,
                    top: 5 + vm.Padding.Top,
                    right: 10 + vm.Padding.Right,
                    bottom: 5 + vm.Padding.Bottom);

                UpdateSeparatorMargin();
            }
        }
        
        private void UpdateBadges()
        {
            
            // Both containers are cleared first so a rebuild never duplicates badges. This also
            // runs when the context is not an IItem, which leaves no badges.
            BadgesColumn.Children.Clear();
            BadgesBottomContainer.Children.Clear();
            
            var pbBinding = BindingContext;
            
            if (pbBinding is IItem vm && vm.Badges != null && vm.Badges.Count > 0)
            {
                // Converts each badge to a Frame through ToView and hands it to the placement
                // action given.
                Action<Action<Frame>> invokeBadgeForEachAction = (action) =>
                {
                    foreach (var badge in vm.Badges)
                    {
                        var view = badge.ToView();
                        action.Invoke(view);
                    }

                };
                
                if (vm.BadgePositioning == BadgePositioning.Left || vm.BadgePositioning == BadgePositioning.Right)
                {
                    if (vm.BadgePositioning == BadgePositioning.Left)
                    {
                        invokeBadgeForEachAction.Invoke(view =>
                        {

                            // Left allows one badge spanning both rows, and a second one throws.
                            // Badges added before the throw stay in place.
                            if (BadgesColumn.Children.Count != 0) throw new Exception("Badges container full");

                            Grid.SetRowSpan(view, 2);
                            BadgesColumn.Children.Add(view);
                        });
                    }

                    else if (vm.BadgePositioning == BadgePositioning.Right)
                    {
                        invokeBadgeForEachAction.Invoke(view =>
                        {
                            // Right allows up to two badges, placed in row 0 and then row 1; a
                            // third throws.
                            if (BadgesColumn.Children.Count >= 2) throw new Exception("Badges container full");

                            Grid.SetRow(view, BadgesColumn.Children.Count);
                            BadgesColumn.Children.Add(view);
                        });
                    }
                }
                else
                {
                    // Any other positioning stacks every badge in the bottom container with no
                    // limit.
                    invokeBadgeForEachAction.Invoke(view =>
                    {
                        BadgesBottomContainer.Children.Add(view);
                    });
                }
            }
        }
        
        private void UpdateIconPositioning()
        {
            if (BindingContext is IItemDescription vm)
            {
                // Title and Description move past the icon column only when HasIcon is true.
                var gridColumnNumber = HasIcon ? 1 : 0;
                
                Grid.SetColumn(Title, gridColumnNumber);
                Grid.SetColumn(Description, gridColumnNumber);
            }
        }

        private void UpdateTitleDescriptionColumnSpan()
        {
            if (BindingContext is IItemDescription vm)
            {
            
                // Despite its name, this holds the column span: 1 with an icon and 2 without, plus
                // 1 when there are no badges or exactly one right badge. An icon with no badges
                // gives a span of 2 from column 1, and no icon with no badges gives 3 from column
                // 0. An icon with left badges gives 1.
                var hasIcon = HasIcon ? 1 : 2;

                if (vm.Badges == null || 
                    vm.Badges.Count == 0 || 
                    (vm.Badges.Count == 1 && vm.BadgePositioning == BadgePositioning.Right)) hasIcon += 1;
                
                Grid.SetColumnSpan(Title, hasIcon);
                Grid.SetColumnSpan(Description, hasIcon);
            }
        }
        
        /// <summary>
        /// Walks up the Parent chain recursively. It returns true as soon as an ancestor is an
        /// ItemCardView, and false when the root's null parent is reached.
        /// </summary>
        private bool IsChildOfItemCardView(Element view)
        {
            var viewParent = view.Parent;
            
            if (viewParent is ItemCardView) return true;

            return viewParent != null && IsChildOfItemCardView(viewParent);
        }
    }
}
