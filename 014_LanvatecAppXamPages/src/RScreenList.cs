/*
 * Base screen for a flat list of items supplied by overriding GetItems. GetItems runs in the
 * constructor and again whenever RefreshItems compares a new snapshot. A changed ActiveItem calls
 * OnItemTapped on the thread pool. The base OnItemTapped forwards to Navigate, which derived
 * classes override to move to a detail page. Navigate can also clear the selection without
 * starting navigation again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Caliburn.Micro;

namespace Lanvatec.AppXam.Pages {
	public abstract class RScreenList<TItem> : RScreen
		where TItem : class {

		private ObservableCollection<TItem> items;

		protected TItem activeItem;

		public RScreenList(IEventAggregator eventAggregator, string displayName = null)
			: base(eventAggregator, displayName) {
			// GetItems runs before the body of any derived constructor, so overrides must not rely
			// on fields set there.
			Items = new ObservableCollection<TItem>(GetItems());
		}

		/// <summary>
		/// Equal counts with every new item at the same index keep the current collection.
		/// Otherwise Items is replaced on the UI thread. Example: [x,y] refreshed to [x,z] gives
		/// IndexOf(z) = -1 at i = 1, so Items is replaced. Null data is ignored.
		/// </summary>
		public virtual async Task RefreshItems() {
			var data = GetItems()?.ToList();

			// If first item has same index with new and old collection we can update only collection.
			// If not, we recall Items collection to refresh the whole listview
			if (data != null && Items != null && data.Count == Items.Count) {
				for (int i = 0; i < data.Count; i++) {
					if (i != Items.IndexOf(data[i])) {
						await Execute.OnUIThreadAsync(() => {
							Items = new ObservableCollection<TItem>(data);
						});
						return;
					}
				}
			} else {
				if (data != null) {
					await Execute.OnUIThreadAsync(() => {
						Items = new ObservableCollection<TItem>(data);
					});
				}
			}
		}

		protected virtual IEnumerable<TItem> GetItems() {
			yield break;
		}

		#region Properties

		public ObservableCollection<TItem> Items {
			get {
				return items;
			}
			protected set {
				Set(ref items, value);
			}
		}

		/// <summary>
		/// Only a real change triggers OnItemTapped, which runs off the UI thread.
		/// </summary>
		public virtual TItem ActiveItem {
			get {
				return activeItem;
			}
			set {
				if (Set(ref activeItem, value)) {
					Task.Run(() => {
                        OnItemTapped(value);
                    });
				}
			}
		}

		#endregion

		#region UI actions

		/// <summary>
		/// The Task returned by Navigate is not awaited, so exceptions from it do not reach this
		/// caller.
		/// </summary>
		public virtual void OnItemTapped(TItem item) {
			Navigate(item);
		}


		public void OnClick_Favourites(object sender, object e) {
		}

		#endregion

		#region Instance methods

		/// <summary>
		/// Writing the field bypasses the setter, so clearing the selection does not trigger
		/// another tap. The notification runs on the UI thread.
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
