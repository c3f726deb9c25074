/*
 * Base screen for a grouped list. Items holds one enumerable per group, and IsGrouped and
 * ItemSizingStrategy are fixed values for a view to bind. Derived classes supply the groups by
 * overriding GetItems, which runs in the constructor and again on every RefreshItems. Setting
 * ActiveItem starts Navigate on the thread pool. The base Navigate only clears the selection when
 * asked to, so derived classes add the actual navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Caliburn.Micro;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Pages {
	public abstract class RScreenGroupList<TItem> : RScreen
		where TItem : class {

		private ObservableCollection<IEnumerable<TItem>> items;

		protected TItem activeItem;

		public bool IsGrouped { get { return true; } }
		public ItemSizingStrategy ItemSizingStrategy { get { return ItemSizingStrategy.MeasureAllItems; } }

		public RScreenGroupList(IEventAggregator eventAggregator, string displayName = null)
			: base(eventAggregator, displayName) {
			// GetItems runs here, before the body of any derived constructor, so an override must
			// not depend on fields that body sets.
			Items = new ObservableCollection<IEnumerable<TItem>>(GetItems());
		}

		/// <summary>
		/// Items is replaced on the UI thread when the group count changes, or when any new group
		/// is not at the same index in the old collection. IndexOf compares groups with Equals,
		/// which for most enumerables means the same instance. Example: old [A,B] and new [B,A]
		/// fails at i = 0 and is replaced. Identical order keeps Items untouched, and null data
		/// changes nothing.
		/// </summary>
		public virtual async Task RefreshItems() {
			var data = GetItems()?.ToList();

			// If first item has same index with new and old collection we can update only collection.
			// If not, we recall Items collection to refresh the whole listview
			if (data != null && Items != null && data.Count == Items.Count) {
				for (int i = 0; i < data.Count; i++) {
					if (i != Items.IndexOf(data[i])) {
						await Execute.OnUIThreadAsync(() => {
							Items = new ObservableCollection<IEnumerable<TItem>>(data);
						});
						return;
					}
				}
			} else {
				if (data != null) {
					await Execute.OnUIThreadAsync(() => {
						Items = new ObservableCollection<IEnumerable<TItem>>(data);
					});
				}
			}
		}

		/// <summary>
		/// By default there are no groups, so the list starts empty.
		/// </summary>
		protected virtual IEnumerable<IEnumerable<TItem>> GetItems() {
			yield break;
		}

		#region Properties

		public ObservableCollection<IEnumerable<TItem>> Items {
			get {
				return items;
			}
			protected set {
				Set(ref items, value);
			}
		}

		/// <summary>
		/// A changed selection starts Navigate on the thread pool without awaiting it. Setting the
		/// same item again does nothing.
		/// </summary>
		public virtual TItem ActiveItem {
			get {
				return activeItem;
			}
			set {
				if (Set(ref activeItem, value)) {
					Task.Run(() => {
                        return Navigate(value);
                    });
				}
			}
		}

		#endregion

		#region UI actions

		/// <summary>
		/// Empty here. Selection handling goes through ActiveItem instead.
		/// </summary>
		public virtual void OnItemTapped(object sender, ItemTappedEventArgs e) {
		}


		public void OnClick_Favourites(object sender, object e) {
		}

		#endregion

		#region Instance methods

		/// <summary>
		/// When asked to reset, it clears the backing field directly rather than going through the
		/// setter, so no further Navigate starts. It then notifies on the UI thread so the view
		/// deselects.
		/// </summary>
		protected virtual async Task Navigate(TItem item, bool resetActiveItem = false) {
			if (resetActiveItem && activeItem != null) {
				activeItem = null;

				await Execute.OnUIThreadAsync(() => {
					NotifyOfPropertyChange(() => ActiveItem);
				});
			}
		}
		#endregion
	}
}
