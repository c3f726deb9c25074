/*
 * A list-row view, built on a Grid, that draws an IItem view model as an optional icon, a title,
 * an optional badges column, a background, padding and an optional bottom separator. When the
 * binding context changes, the view moves its PropertyChanged subscription to the new context,
 * copies the item's values once and runs every Update helper. After that, Pc_PropertyChanged sends
 * each changed property to only the helpers it affects. Refresh is separate and recolours the icon
 * by favourite state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Xamarin.Forms;
using Lanvatec.AppXam.Controls;
using JallaTro.Abstract;
using JallaTro.Converters;
using JallaTro.Views.Item;
using Lanvatec.AppXam.Pages;
using JallaTro.Resources;
using Caliburn.Micro;

namespace JallaTro.DataTemplates
{
	public partial class DtItemPlainView : Grid, IReactFavouriteStatusChange
	{
		#region Helper properties
		/// <summary>
		/// True when any of the four icon sources is set. UpdateIconPositioning uses the same test
		/// to choose the title's column.
		/// </summary>
		private bool HasIcon
		{
			get
			{
				if (this.BindingContext is IItem vm && (
					!string.IsNullOrWhiteSpace(vm.Icon) ||
					!string.IsNullOrEmpty(vm.Notice) ||
					vm.DtIcon != DtLabelNames.None ||
					vm.FaIcon != FaLabelNames.fa_default
					))
					return true;
				return false;
			}
		}
		#endregion
		#region Construction
		private Separator _separator;
		private readonly ResourcesManager _resourcesManager;

		public DtItemPlainView()
		{
			InitializeComponent();
			this._resourcesManager = IoC.Get<ResourcesManager>();

			// On Android the single row is a fixed multiple of the label height, so a label height
			// of 20 gives a row of 65. Other platforms let the row fill the available space.
			if (Device.RuntimePlatform == Device.Android)
			{
				var labelHeight = DtItemHelper.GetLabelHeight();
				this.RowDefinitions.Add(new RowDefinition { Height = labelHeight * 3.25 });
			}
			else
			{
				this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			}
		}

		/// <summary>
		/// Colours the icon yellow for a favourite and blue otherwise, and always returns true.
		/// </summary>
		public bool Refresh(bool isFavourite)
		{
			var favorite = isFavourite ? _resourcesManager.ColorYellow : _resourcesManager.ColorSYRETECBlue;
			DtIcon.TextColor = favorite;
			return true;
		}

		#endregion
		#region Xamarin.Forms

		#region Routing and the imgs
		private static readonly ImagePathConverter _imagePathConverter = new ImagePathConverter();
		#endregion
		#region Binding context
		/// <summary>
		/// Remembers which context holds the handler, so it can be detached when a different
		/// context is assigned.
		/// </summary>
		INotifyPropertyChanged activeBindingContext;
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if (this.BindingContext is INotifyPropertyChanged pc)
			{
				if (this.activeBindingContext != null)
					this.activeBindingContext.PropertyChanged -= this.Pc_PropertyChanged;

				this.activeBindingContext = pc;
				// Removing the handler before adding it keeps one subscription when the same
				// object is assigned again.
				this.activeBindingContext.PropertyChanged -= this.Pc_PropertyChanged;
				this.activeBindingContext.PropertyChanged += this.Pc_PropertyChanged;
			}
			if (this.activeBindingContext is IItem vm)
			{
				// The glyph and the image are exclusive: setting a glyph clears the image, and
				// with no glyph the image comes from the converted Icon path.
				if (vm.DtIcon != DtLabelNames.None)
				{
					DtIcon.DtIcon = vm.DtIcon;
					DtIcon.FontAttributes = vm.DtIconFontAttributes;
					Icon.Source = null;
				}
				else
				{
					DtIcon.DtIcon = DtLabelNames.None;
					Icon.Source = _imagePathConverter.Convert(vm.Icon, null, null, null) as ImageSource;
				}
				Title.Text = vm.Title;
				// A size of zero or less, or a Bold weight, leaves the title's existing font size
				// or attributes unchanged.
				if (vm.TitleSize > 0)
				{
					Title.FontSize = vm.TitleSize;
				}
				if (vm.TitleFontAttributes != FontAttributes.Bold)
				{
					Title.FontAttributes = vm.TitleFontAttributes;
				}
				Title.LineBreakMode = vm.TitleLineBreakMode;
				if (vm.TitleRowHeight > 0)
				{
					RowDefinitions[0].Height = vm.TitleRowHeight;
				}
				if (vm.BadgeWidth > 0)
				{
					ColumnDefinitions[2].Width = vm.BadgeWidth;
				}

				UpdateTitleColor();
				UpdateDtIconColor();
				UpdateBadges();
				// True here means a Default background does not overwrite the one already set.
				UpdateBackgroundColor(true);
				UpdateIconPositioning();
				UpdatePadding();
				UpdateTitleDescriptionColumnSpan();
				UpdateSeparator();
			}
		}
		private void Pc_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Reads the current BindingContext rather than the sender, and ignores properties that
			// are not listed.
			if (this.BindingContext is IItem vm)
			{
				switch (e.PropertyName)
				{
					case nameof(vm.DtIcon):
						DtIcon.DtIcon = vm.DtIcon;
						UpdateIconPositioning();
						UpdateTitleDescriptionColumnSpan();
						break;
					case nameof(vm.DtIconColor):
						UpdateDtIconColor();
						break;
					case nameof(vm.DtIconFontAttributes):
						DtIcon.FontAttributes = vm.DtIconFontAttributes;
						break;
					case nameof(vm.Title):
						Title.Text = vm.Title;
						break;
					case nameof(vm.TitleColor):
						UpdateTitleColor();
						break;
					case nameof(vm.Badges):
					case nameof(vm.BadgePositioning):
						UpdateBadges();
						UpdateTitleDescriptionColumnSpan();
						break;
					case nameof(vm.BackgroundColor):
						UpdateBackgroundColor(false);
						break;
					case nameof(vm.Padding):
						UpdatePadding();
						break;
					case nameof(vm.ShowSeparator):
						UpdateSeparator();
						break;
				}
			}
		}
		private void UpdateSeparator()
		{
			if (this.BindingContext is IItemDescription vm)
			{
				// The separator is created only once while shown and removed when hidden. It spans
				// all 3 columns and both rows and is anchored to the bottom.
				if (vm.ShowSeparator && _separator == null)
				{
					this._separator = new Separator
					{
						VerticalOptions = LayoutOptions.End,
					};
					UpdateSeparatorMargin();
					Grid.SetColumnSpan(_separator, 3);
					Grid.SetRowSpan(_separator, 2);
					this.Children.Add(_separator);
				}
				else if (!vm.ShowSeparator && _separator != null)
				{
					this.Children.Remove(_separator);
					this._separator = null;
				}
			}
		}
		private void UpdateSeparatorMargin()
		{
			if (_separator != null)
				_separator.Margin = new Thickness(50 - this.Padding.Left, 0, -this.Padding.Right, 1 - this.Padding.Bottom);
		}
		private void UpdateTitleColor()
		{
			if (this.BindingContext is IItem vm && vm.TitleColor != Color.Default)
			{
				Title.TextColor = vm.TitleColor;
			}
		}
		private void UpdateDtIconColor()
		{
			if (this.BindingContext is IItem vm && vm.DtIconColor != Color.Default)
			{
				DtIcon.TextColor = vm.DtIconColor;
			}
		}
		private void UpdateBackgroundColor(bool newBinding)
		{
			if (this.BindingContext is IItem vm)
			{
				//the binding context has changed
				if (newBinding)
				{
					//if it's not the default value update
					if (vm.BackgroundColor != Color.Default)
						this.BackgroundColor = vm.BackgroundColor;
				}
				else
				{
					//else it's a property change update no matter the value
					this.BackgroundColor = vm.BackgroundColor;
				}
			}
		}
		private void UpdatePadding()
		{
			if (this.BindingContext is IItem vm)
			{
				// Adds fixed base padding to the item's padding: an item padding of 4 on every
				// side gives (4,9,14,9). The separator margin is then recomputed because it
				// depends on this padding.
				this.Padding = new Thickness(
					left: 0 + vm.Padding.Left,
					top: 5 + vm.Padding.Top,
					right: 10 + vm.Padding.Right,
					bottom: 5 + vm.Padding.Bottom);
				UpdateSeparatorMargin();
			}
		}

		private void UpdateBadges()
		{
			// Clearing first means repeated calls rebuild the column instead of appending. With no
			// badges, or a positioning other than the two handled, the column stays empty.
			this.BadgesColumn.Children.Clear();
			var vm = this.BindingContext;
			if (vm is IItem itemVm && itemVm.Badges != null && itemVm.Badges.Count > 0)
			{
				Action<Action<Frame>> foreachBadge = (actionAssignPositioning) =>
				{
					foreach (var badge in itemVm.Badges)
					{
						var view = badge.ToView();
						actionAssignPositioning(view);
					}
				};
				if ((itemVm.BadgePositioning == BadgePositioning.TopBottomSplit ||
					itemVm.BadgePositioning == BadgePositioning.TopBottomNewRows))
				{
					if (itemVm.BadgePositioning == BadgePositioning.TopBottomSplit)
					{
						// Split mode holds exactly one badge spanning both rows; a second badge
						// throws.
						foreachBadge((view) =>
						{
							if (BadgesColumn.Children.Count != 0)
								throw new Exception("Badges container full");
							var frame = view;
							Grid.SetRowSpan(frame, 2);
							BadgesColumn.Children.Add(view);
						});
					}
					else if (itemVm.BadgePositioning == BadgePositioning.TopBottomNewRows)
					{
						// New-rows mode puts the first badge in row 0 and the second in row 1; a
						// third badge throws.
						foreachBadge((view) =>
						{
							if (BadgesColumn.Children.Count >= 2)
								throw new Exception("Badges container full");
							var frame = view;
							Grid.SetRow(frame, BadgesColumn.Children.Count);
							BadgesColumn.Children.Add(view);
						});
					}
				}
			}
		}

		private void UpdateIconPositioning()
		{
			if (this.BindingContext is IItem vm)
			{
				var iconColumn = !string.IsNullOrWhiteSpace(vm.Icon) ||
					!string.IsNullOrEmpty(vm.Notice) ||
					vm.DtIcon != DtLabelNames.None ||
					vm.FaIcon != FaLabelNames.fa_default ? 1 : 0;
				// The title moves to column 1 when an icon occupies column 0.
				Grid.SetColumn(Title, iconColumn);
			}
		}
		#endregion

		private void UpdateTitleDescriptionColumnSpan()
		{
			if (this.BindingContext is IItem vm)
			{
				// With an icon and no badges the span is 2, covering columns 1–2. With no icon and
				// no badges it is 3. With no icon and some badges it is 2, covering columns 0–1.
				var colSpan = HasIcon ? 1 : 2;
				//if there are no badges increase the colspan by one
				if (vm.Badges == null || vm.Badges.Count == 0)
					colSpan++;
				Grid.SetColumnSpan(Title, colSpan);
			}
		}

		/// <summary>
		/// Walks up the Parent chain recursively and returns false on reaching the root.
		/// </summary>
		private bool IsChildOfItemCardView(Element view)
		{
			var parent = view.Parent;
			if (parent is ItemCardView)
				return true;
			else if (parent != null)
				return IsChildOfItemCardView(parent);
			else
				return false;
		}
		#endregion
	}
}
