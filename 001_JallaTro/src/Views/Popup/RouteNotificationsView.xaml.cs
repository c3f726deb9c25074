/*
 * Builds the notification option buttons once the binding context becomes a
 * RouteNotificationsViewModel. Day options become equal-width toggle buttons in one row of
 * DaysGrid, and time-of-day options fill a three-column TimeOfDayGrid row by row. Each button
 * writes its toggled state back to the option at its own index. Time-of-day buttons act as a
 * single choice: turning one on clears every other option and untoggles the other buttons in that
 * grid. Nothing is removed first, so each later change to such a context appends more columns and
 * buttons.
 */
using JallaTro.Controls;
using JallaTro.ViewModels.Popup;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RouteNotificationsView : ContentView
	{
		public RouteNotificationsView()
		{
			InitializeComponent();
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other context, including null, leaves both grids as they are.
            if (BindingContext is RouteNotificationsViewModel vm)
            {
                for (int i = 0; i < vm.DayOptions.Count; i++)
                {
                    var dayOption = vm.DayOptions[i];

                    // One star column per day splits the width equally, for example seven days get
                    // a seventh each.
                    DaysGrid.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = GridLength.Star
                    });

                    ToggleButton tb = new ToggleButton
                    {
                        Margin = new Thickness(5),
                        Padding = new Thickness(0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Text = dayOption.Text,
                        IsToggled = dayOption.Enabled,
                        BindingContext = dayOption
                    };
                    // A per-iteration copy gives each handler its own index; capturing i itself
                    // would leave every handler with the final value, DayOptions.Count.
                    int targetIndex = i;
                    tb.Toggled += (s, e) =>
                    {
                        vm.DayOptions[targetIndex].Enabled = tb.IsToggled;
                    };
                    DaysGrid.Children.Add(tb);
                    Grid.SetColumn(tb, i);
                }

                for (int i = 0; i < vm.TimeOfDayOptions.Count; i++)
                {
                    var dayOption = vm.TimeOfDayOptions[i];

                    // Options fill rows of three, for example index 4 lands at column 1, row 1,
                    // and seven options need three rows.
                    int col = i % 3;
                    int row = i / 3;

                    // A column or row is added only when an index first reaches it, giving
                    // min(count, 3) columns and count divided by three, rounded up, rows.
                    if (TimeOfDayGrid.ColumnDefinitions.Count <= col)
                    {
                        TimeOfDayGrid.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = GridLength.Star
                        });
                    }

                    if (TimeOfDayGrid.RowDefinitions.Count <= row)
                    {
                        TimeOfDayGrid.RowDefinitions.Add(new RowDefinition
                        {
                            Height = GridLength.Star
                        });
                    }

                    ToggleButton tb = new ToggleButton
                    {
                        Margin = new Thickness(5),
                        Padding = new Thickness(0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Text = dayOption.Text,
                        TextTransform = TextTransform.Lowercase,
                        IsToggled = dayOption.Enabled,
                        BindingContext = dayOption
                    };
                    int targetIndex = i;
                    tb.Toggled += (s, e) =>
                    {
                        vm.TimeOfDayOptions[targetIndex].Enabled = tb.IsToggled;

                        if (s is ToggleButton button)
                        {
                            if (button.IsToggled)
                            {
                                // Clears the other options in the model before the buttons are
                                // changed, so the model is consistent even before the other
                                // buttons' handlers run.
                                for (int j = 0; j < vm.TimeOfDayOptions.Count; j++)
                                {
                                    if (j != targetIndex)
                                    {
                                        vm.TimeOfDayOptions[j].Enabled = false;
                                    }
                                }

                                // The list is copied before the loop, and untoggling each other
                                // button raises its own handler, which only sets its option to
                                // false again.
                                foreach (var child in (button.Parent as Grid).Children.Where(x => x != button).Select(x => x as ToggleButton).ToList())
                                {
                                    child.IsToggled = false;
                                }
                            }
                        }
                    };
                    TimeOfDayGrid.Children.Add(tb);
                    Grid.SetColumn(tb, col);
                    Grid.SetRow(tb, row);
                }
            }

        }
    }
}
