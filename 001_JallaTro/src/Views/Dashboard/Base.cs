/*
 * Builds a dashboard tile grid from a DashboardViewModel and keeps that view model's image size in
 * step with layout. ProcessNewBindingContext fills a caller's container grid and rebuilds it
 * whenever the view model reports an "Items" change. PopulateItems flattens the item groups into
 * one tile per item, three per row for Portrait and four otherwise. Size allocation applies the
 * platform safe area as padding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using JallaTro.ViewModels;
using JallaTro.ViewModels.Content;
using JallaTro.ViewModels.Dashboard;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.Views.Dashboard
{
    public class Base : Grid
    {
        /// <summary>
        /// Static, so one tap count is shared by every view passed to AddDebugGestureRecognizer,
        /// across all instances.
        /// </summary>
        static int _activateDebug = 0;

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            Padding = GetTopPadding(width, height);

            if (BindingContext is DashboardViewModel vm)
            {
                // Recomputed on every size allocation, e.g. an item size of 90 gives an image size
                // of 60.
                vm.DashboardItemImageSize = vm.DashboardItemSize / 1.5f;
            }
        }

        protected Thickness GetTopPadding(double width, double height)
        {
            // Padding is the safe area alone; width and height do not affect it.
            var padding = IoC.Get<IPlatformUIElementHelper>().GetSafeArea();
            return padding;
        }

        protected void AddDebugGestureRecognizer(View view)
        {
            view.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    _activateDebug++;
                    if (_activateDebug >= 10)
                    {
                        // Resetting before navigating means another ten taps are needed to open
                        // the debug page again.
                        _activateDebug = 0;
                        IoC.Get<INavigationService>()
                            .NavigateToViewModelAsync<DebugViewModel>(null, true);
                    }
                })
            });
        }

        protected void ProcessNewBindingContext(Grid container)
        {
            var bindingContext = BindingContext;
            if (bindingContext is DashboardViewModel vm)
            {
                PopulateItems(container, vm.Items);
                // The handler captures this container, so later Items changes rebuild the same
                // grid.
                vm.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName.Equals("Items"))
                    {
                        PopulateItems(container, vm.Items);
                    }
                };
            }
        }

        private class DashboardItemBindingContext : ContentViewModel
        {
            public ICommand ItemTapCommand { get; set; }
            public DashboardItemBindingContext(ICommand itemTapCommand, ContentViewModel vm)
                : base(vm.ViewModel, vm.Icon, vm.DisplayName)
            {
                ItemTapCommand = itemTapCommand;
            }
        }

        public void PopulateItems(Grid container,
            System.Collections.ObjectModel.ObservableCollection<IEnumerable<ContentViewModel>> groups)
        {
            var two_lines = false;
            if (BindingContext is DashboardViewModel bindingContext)
            {
                // Clearing children and definitions lets each call rebuild from scratch rather
                // than append to an earlier layout.
                container.Children.Clear();
                container.RowDefinitions.Clear();
                container.ColumnDefinitions.Clear();

                var items = groups.SelectMany(x => x).ToList();

                for (int i = 0; i < items.Count; i++)
                {
                    // Expects an application resource of this key that is a DataTemplate producing
                    // a View.
                    View view = (Application.Current.Resources["DashboardItemTemplate"] as DataTemplate).CreateContent() as View;
                    view.BindingContext = new DashboardItemBindingContext(bindingContext.ItemTapCommand, items[i]);
                    float itemInRow = this.GetType() == typeof(Dashboard.Portrait) ? 3 : 4;

                    // Once two_lines is set it stays set for the remaining items, giving two per
                    // row with fixed 200-high rows.
                    if (this.GetType() == typeof(Dashboard.Portrait) && Device.GetNamedSize(NamedSize.Medium, typeof(Label)) > 24)
                    {
                        two_lines = true;
                    }
                    if (two_lines)
                        itemInRow--;

                    // Float division: with three per row, i = 7 gives column 1 and row floor(7/3)
                    // = 2.
                    int column = (int)(i % itemInRow);
                    int row = (int)Math.Floor(i / itemInRow);

                    // Definitions are added only when the first item reaching a new column or row
                    // appears, so fewer items than a full row give fewer columns.
                    if (column >= container.ColumnDefinitions.Count)
                        container.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });

                    if (row >= container.RowDefinitions.Count)
                    {
                        if (two_lines)
                        {
                            container.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(200) });
                        }
                        else
                        {
                            container.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
                        }
                    }

                    Grid.SetColumn(view, column);
                    Grid.SetRow(view, row);
                    container.Children.Add(view);
                }
            }
        }
    }
}
