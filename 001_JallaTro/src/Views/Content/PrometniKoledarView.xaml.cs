/*
 * Drives a calendar view whose carousel shows one page per month from the view model's Data,
 * pulling extra months from its Cache when needed. NavigateNow picks today, or the selected day
 * when today's month isn't cached. It adds any missing cached months to the front or back of Data,
 * selects the day, then calls NavigateTo, which scrolls to a neighbouring page and jumps to
 * farther ones. The constructor sets the starting page, keeps the day width tied to the day-names
 * row, and reapplies the layout on each orientation change. OnMonthChanged passes the carousel's
 * current month to the view model and resizes the carousel to fit it.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using JallaTro.ViewModels;
using JallaTro.ViewModels.Content;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Content
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PrometniKoledarView : ContentView
	{
		// Navigate
		public async System.Threading.Tasks.Task NavigateTo(int? index, bool? goLeft = null)
		{
			await System.Threading.Tasks.Task.Run(() =>
			{
				Execute.OnUIThread(() =>
				{
					// NÖ navigate
					if (index != null)
					{
						// With Position 3, index 4 gives distance 1 and an animated ScrollTo,
						// index 5 gives 2 and a direct Position set, and index 3 does nothing.
						var dist = System.Math.Abs(this.CalendarCarousel.Position - index.Value);
						if (dist == 0) return;
						// Skok v prazno
						if (dist > 1)
						{
							this.CalendarCarousel.Position = index.Value;
							return;
						}

						// Bližnji skok
						this.CalendarCarousel.ScrollTo(index.Value);
					}
					// Left right navigate
					else if (goLeft != null) this.CalendarCarousel.ScrollTo(this.CalendarCarousel.Position + (goLeft.Value ? -1 : 1));
				});
			});
		}

		public void NavigateNow()
		{
			Execute.OnUIThread(() =>
			{
				if (this.BindingContext is PrometniKoledarViewModel vm)
				{
					// Without data for today's month, the selected day stands in for today.
					var now = vm.Cache.Exists(x => x.Month == DateTime.Now.Month && x.Year == DateTime.Now.Year) ? DateTime.Now : vm.SelectedDay.Date;
					// FindIndex gives -1 when the target month is not yet loaded into Data.
					var nowMonthId = vm.Data.ToList().FindIndex(d => d.Month == now.Month && d.Year == now.Year);

					// Potegni mesece
					if (nowMonthId == -1)
					{
						var first = vm.Data.First();
						var last = vm.Data.Last();
						var addedMonths = new System.Collections.Generic.List<CalendarPage>();

						var firstMonth = new DateTime(first.Year, first.Month, 1);
						var lastMonth = new DateTime(last.Year, last.Month, 1);
						if (now - firstMonth < TimeSpan.Zero)
						{
							// For an earlier month, this takes Cache entries from now's month up
							// to, but not including, the first loaded month; indices 2 and 5 give
							// GetRange(2, 3), that is 2, 3 and 4.
							var startIndex = vm.Cache.FindIndex(x => x.Month == now.Month && x.Year == now.Year);
							var endIndex = vm.Cache.FindIndex(x => x.Month == firstMonth.Month && x.Year == firstMonth.Year);
							addedMonths = vm.Cache.GetRange(startIndex, endIndex - startIndex);
						}
						else if (now - lastMonth > TimeSpan.Zero)
						{
							{
								// For a later month, this takes entries after the last loaded
								// month through now's month; indices 7 and 10 give GetRange(8, 3),
								// that is 8, 9 and 10.
								var startIndex = vm.Cache.FindIndex(x => x.Month == lastMonth.Month && x.Year == lastMonth.Year) + 1;
								var endIndex = vm.Cache.FindIndex(x => x.Month == now.Month && x.Year == now.Year);
								addedMonths = vm.Cache.GetRange(startIndex, endIndex - startIndex + 1);
							}
						}

						// Earlier months are inserted at the front, so that range is reversed first to
						// keep ascending order; later months are appended in order.
						if (now - firstMonth < TimeSpan.Zero)
							addedMonths.Reverse();
						foreach (var p in addedMonths)
						{
							// Weeks of empty days are added until each inserted page has six
							// weeks.
							while (p.Weeks.Count < 6)
								p.Weeks.Add(new CalendarWeek(CalendarDay.Empty));

							vm.Data.Insert(now - firstMonth < TimeSpan.Zero ? 0 : vm.Data.Count, p);
						}


						// The index is looked up again because inserting at the front shifts every
						// existing index.
						nowMonthId = vm.Data.ToList().FindIndex(d => d.Month == now.Month && d.Year == now.Year);
					}

					// Poišči month
					var month = vm.Data[nowMonthId];
					// Days with null Data are skipped, and First throws if no remaining day
					// matches today's day number.
					vm.SelectedDay = month.Weeks.SelectMany(x => x.Days)
						.First(d => d.Data != null && d.Date.Day == now.Day);

					// Navigation starts only after SelectedDay is set, and this task is not
					// awaited.
					System.Threading.Tasks.Task.Run(async () =>
					{
						// Navigate
						await NavigateTo(nowMonthId);
					});
				}
			});
		}

		public PrometniKoledarView()
		{
			InitializeComponent();

			// Update day width on resize
			this.CalendarDayNames.SizeChanged += (s, e) =>
			{
				if (this.BindingContext is PrometniKoledarViewModel vm)
					vm.DayWidth = (int)(this.CalendarDayNames.Width / 7.0);
			};
			var now = PrometniKoledarViewModel.PersistedDay.GetValueOrDefault(DateTime.Now).Month;
			// The carousel starts on page 1 unless the persisted or current day falls in January,
			// which gives page 0.
			this.CalendarCarousel.Position = now > 1 ? 1 : 0;

			Refresh();
			JallaTroForms.ScreenOrientationChange += (s, e) => Refresh();
		}

		private void Refresh()
		{
			Execute.OnUIThread(() =>
			{
				// Override width for landscape
				if (JallaTroForms.ScreenOrientation.IsLandscape())
				{
					// In landscape each container takes half the screen less its own margins; on
					// an 800-wide screen with 15 and 15 margins that is 370.
					this.CalendarContainer.WidthRequest = JallaTroForms.ScreenWidth / 2.0 - this.CalendarContainer.Margin.HorizontalThickness;
					// The margin must be set before the width below, which subtracts it: 400 minus
					// 15 gives 385.
					this.TodayContainer.Margin = new Thickness(0, 15, 15, 15);
					this.TodayContainer.WidthRequest = JallaTroForms.ScreenWidth / 2.0 - this.TodayContainer.Margin.HorizontalThickness;
				}
				else
				{
					this.TodayContainer.Margin = new Thickness(15, 0, 15, 15);
					// -1 clears the width request, so the width falls back to the layout.
					this.CalendarContainer.WidthRequest = -1;
					this.TodayContainer.WidthRequest = -1;
				}

				// Override orientation
				this.Container.Orientation = JallaTroForms.ScreenOrientation.IsLandscape() ? StackOrientation.Horizontal : StackOrientation.Vertical;

				// SafeArea padding
				var safeArea = IoC.Get<IPlatformUIElementHelper>().GetSafeArea();
				// The top safe-area inset is left out of the padding.
				this.Scroll.Padding = new Thickness(safeArea.Left, 0, safeArea.Right, safeArea.Bottom);
			});
		}

		private void OnMonthChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// Update month height & month data
			if (this.BindingContext is PrometniKoledarViewModel vm
			    && e.CurrentItem is CalendarPage month)
				ChangeMonth(vm, month);
		}

		public void ChangeMonth(PrometniKoledarViewModel vm, CalendarPage month)
		{
			Execute.OnUIThread(() =>
			{
				vm.SelectedMonth = month;
				this.CalendarCarousel.HeightRequest = month.TotalHeight;
			});
		}
	}
}
