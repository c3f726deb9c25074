/*
 * Lays out map control buttons in corner grids and tells a shared handler where each visible
 * button can be tapped. The constructor gives every child Grid three auto-sized rows and columns
 * and makes it pass touches through; instead, UpdateScreenTapCommand sends each button's screen
 * rectangle and command to the handler, keyed by StyleId. AddControl stacks buttons upward from a
 * grid's bottom-right cell, and RemoveControl closes the gap left behind. The fade methods and the
 * grid events refresh tap rectangles, because a hidden or moved button must update its entry.
 */
using Caliburn.Micro;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.Interfaces;
using Lanvatec.AppXam.Pages;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Map.Views
{
    public partial class ControlsView : Grid
    {
        internal Grid BottomLeft => BL;
        internal Grid BottomRight => BR;

        private readonly IRMapViewSharedHandler _handler;

        private int Columns => 3;
        private int Rows => 3;

        /// <summary>
        /// Replaced in the constructor by the Grid children found after InitializeComponent, so
        /// Show, Hide and the tap refreshes cover every child grid.
        /// </summary>
        private readonly System.Collections.Generic.List<Grid> _grids = new System.Collections.Generic.List<Grid>();

        public ControlsView(IRMapViewSharedHandler handler)
        {
            InitializeComponent();
            _handler = handler;

            _grids = Children.Where(x => x is Grid).Select(x => x as Grid).ToList();
            foreach (var grid in _grids)
            {
                grid.ColumnDefinitions = new ColumnDefinitionCollection();
                for (int i = 0; i < Columns; i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                }

                grid.RowDefinitions = new RowDefinitionCollection();
                for (int i = 0; i < Rows; i++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                grid.Padding = new Thickness(0);
                grid.RowSpacing = 0;
                grid.ColumnSpacing = 0;
                // Touches pass through the grids; buttons are reached through the rectangles
                // reported to the handler.
                grid.InputTransparent = true;

                // Moving a grid, changing its children or laying it out again shifts absolute
                // button positions, so every button in every grid gets its rectangle recomputed.
                grid.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName.Equals("Y"))
                    {
                        UpdateAllScreenTapCommands();
                    }
                };
                grid.ChildAdded += (s, e) => UpdateAllScreenTapCommands();
                grid.ChildRemoved += (s, e) => UpdateAllScreenTapCommands();
                grid.LayoutChanged += (s, e) => UpdateAllScreenTapCommands();
            }
        }

        /// <summary>
        /// column and row count from the bottom-right cell. A control already in the grid is left
        /// where it is, and positions other than BottomRight, BottomLeft and Upper_right throw
        /// NotImplementedException.
        /// </summary>
        public void AddControl(RMapControlView control, RMapControlPosition position, int column = 0, int row = 0)
        {
            Grid grid = null;
            if (position == RMapControlPosition.BottomRight)
            {
                grid = BR;
            }
            else if (position == RMapControlPosition.BottomLeft)
            {
                grid = BL;
            }
            else if (position == RMapControlPosition.Upper_right)
            {
                grid = TR;
            }
            else
            {
                throw new System.NotImplementedException();
            }
            if (grid == BL || grid == BR || grid == TR)
            {
                if (!grid.Children.Contains(control))
                {
                    // With three rows and columns, row 0 and column 0 give actualRow 2 and
                    // actualCol 2, the bottom-right cell, and row 1 gives actualRow 1, the cell
                    // above it; a row of 3 or more is clamped to the top row 0.
                    var actualRow = grid.RowDefinitions.Count - row - 1;
                    var actualCol = grid.ColumnDefinitions.Count - column - 1;

                    if (actualRow < 0)
                    {
                        actualRow = 0;
                    }

                    // Controls in the same column at or above the target row move up one row, and
                    // one already in row 0 is dropped: inserting at actualRow 2 with rows 0, 1 and
                    // 2 filled moves 2 to 1 and 1 to 0 and removes the old row 0. ToList snapshots
                    // the query before any change.
                    foreach (var child in grid.Children.Where(x => Grid.GetColumn(x) == actualCol && Grid.GetRow(x) <= actualRow).ToList())
                    {
                        // The row is read before the UI-thread action runs, so the shift uses the
                        // position this query saw.
                        var currRow = Grid.GetRow(child);
                        Execute.OnUIThread(() =>
                        {
                            if (currRow > 0)
                                Grid.SetRow(child, currRow - 1);
                            else
                                grid.Children.Remove(child);
                        });
                    }

                    Execute.OnUIThread(() =>
                    {
                        Grid.SetColumn(control, actualCol);
                        Grid.SetRow(control, actualRow);
                        // Resetting visibility and opacity lets a control that was faded out and
                        // hidden, for example by RemoveControl, appear again when added back.
                        control.IsVisible = true;
                        control.Opacity = 1;
                        grid.Children.Add(control);
                    });
                }
            }
        }
        /// <summary>
        /// The icon names the button's images, as the compass's: mid_kompas gives mid_kompas.png
        /// and, for the dark theme, mid_kompas_W.png.
        /// </summary>
        public RMapControlView AddControl(string icon, Command command, RMapControlPosition position, int column = 0, int row = 0, bool hidden = false)
        {
            // Builds the button with both theme images; the returned button can later be passed to
            // ShowControl, HideControl or RemoveControl.
            var btn = new RMapControlView
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = !hidden,
                ImageLight = new FileImageSource { File = $"{icon}.png" },
                ImageDark = new FileImageSource { File = $"{icon}_W.png" },
                Command = command
            };
            AddControl(btn, position, column, row);

            return btn;
        }
        /// <summary>
        /// Does nothing when the control is in no corner grid. After fading out, the controls
        /// above it in the same column move down one row to close the gap.
        /// </summary>
        public async Task RemoveControl(RMapControlView control, uint duration = 250u)
        {
            Grid found = null;
            foreach (var grid in new[] { BL, BR, TR })
                if (grid.Children.Contains(control))
                {
                    found = grid;
                    break;
                }

            if (found != null)
            {
                await Execute.OnUIThreadAsync(async () =>
                {
                    // The fade finishes before any neighbour moves, so the gap closes only once
                    // the control is no longer seen.
                    await HideControl(control, duration);

                    if (found == BR || found == BL || found == TR)
                    {
                        var row = Grid.GetRow(control);
                        var col = Grid.GetColumn(control);
                        // row > GetRow(x) picks controls above the removed one, and each moves
                        // down a row: removing row 1 moves row 0 to row 1 and leaves row 2 alone.
                        foreach (var x in found.Children.Where(x => col == Grid.GetColumn(x) && row > Grid.GetRow(x)))
                        {
                            Grid.SetRow(x, Grid.GetRow(x) + 1);
                        }
                    }
                    found.Children.Remove(control);
                });
            }
        }
        public async Task ShowControl(RMapControlView control, uint duration = 250u)
        {
            await Execute.OnUIThreadAsync(async () =>
            {
                control.IsVisible = true;
                // The fade takes duration ms; 0 shows the control at once without changing Opacity.
                if (duration > 0 && control.Opacity < 1)
                {
                    // Stops a fade-out still running from HideControl so it can't pull Opacity
                    // back down.
                    control.CancelAnimations();
                    await control.FadeTo(1, duration);
                }
                // The rectangle is registered only after the fade, and only if the parent grid is
                // visible.
                UpdateScreenTapCommand(control);
            });
        }
        public async Task HideControl(RMapControlView control, uint duration = 250u)
        {
            await Execute.OnUIThreadAsync(async () =>
            {
                // As in ShowControl, the fade takes duration ms. IsVisible is cleared only after
                // the fade, so the tap area is removed last; a fade cut short by ShowControl
                // leaves the control shown.
                if (duration > 0 && control.Opacity > 0)
                {
                    control.CancelAnimations();
                    if (await control.FadeTo(0, duration)) return;
                }
                control.IsVisible = false;
                UpdateScreenTapCommand(control);
            });
        }

        public void SetBottomMargin(double left, double right)
        {
            SetBottomMargin(BL, left);
            SetBottomMargin(BR, right);
        }
        public void SetLeftMargin(double top, double bottom)
        {
            SetLeftMargin(BL, bottom);
        }
        public void SetRightMargin(double top, double bottom)
        {
            SetRightMargin(BR, bottom);
        }

        public void SetOpacity(double opacity)
        {
            Execute.OnUIThread(() =>
            {
                Opacity = opacity;
            });
        }
        public double GetOpacity()
        {
            return Opacity;
        }

        /// <summary>
        /// Each helper keeps three sides of the current margin and replaces one.
        /// </summary>
        private void SetBottomMargin(View view, double margin)
        {
            var current = view.Margin;
            view.Margin = new Thickness(current.Left, current.Top, current.Right, margin);
        }
        private void SetLeftMargin(View view, double margin)
        {
            var current = view.Margin;
            view.Margin = new Thickness(margin, current.Top, current.Right, current.Bottom);
        }
        private void SetRightMargin(View view, double margin)
        {
            var current = view.Margin;
            view.Margin = new Thickness(current.Left, current.Top, margin, current.Bottom);
        }

        /// <summary>
        /// Grids fade in one after another at 250 ms each. IsVisible is set before the fade so the
        /// fade can be seen, and buttons are refreshed afterwards because UpdateScreenTapCommand
        /// skips buttons in a hidden grid.
        /// </summary>
        public async Task Show()
        {
            foreach (var grid in _grids)
            {
                await Execute.OnUIThreadAsync(async () =>
                {
                    grid.IsVisible = true;
                    await grid.FadeTo(1, 250u);

                    for (int i = 0; i < grid.Children.Count; i++)
                    {
                        if (grid.Children[i] is RMapControlView btn)
                        {
                            UpdateScreenTapCommand(btn);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// IsVisible is cleared after each 250 ms fade, so the refresh that follows clears the
        /// entry of every button in that grid.
        /// </summary>
        public async Task Hide()
        {
            foreach (var grid in _grids)
            {
                await Execute.OnUIThreadAsync(async () =>
                {
                    await grid.FadeTo(0, 250u);
                    grid.IsVisible = false;

                    for (int i = 0; i < grid.Children.Count; i++)
                    {
                        if (grid.Children[i] is RMapControlView btn)
                        {
                            UpdateScreenTapCommand(btn);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// For a visible button in a visible Grid, the rectangle is its absolute position from the
        /// platform helper plus its translation, with its current width and height, sent with its
        /// Command. A hidden button, a button without a Grid parent or a button in a hidden grid
        /// sends null under its StyleId instead.
        /// </summary>
        internal void UpdateScreenTapCommand(RMapControlView btn)
        {
            var common = IoC.Get<IPlatformUIElementHelper>();

            if (btn.IsVisible)
            {
                var parent = btn.Parent as Grid;

                if (parent != null && parent.IsVisible)
                {
                    var absolute = common.GetAbsolutePosition(btn);
                    _handler.HandleSetScreenCommand(btn.StyleId,
                        new ScreenTapCommand
                        (
                            new Rectangle(
                                absolute.Item1 + btn.TranslationX,
                                absolute.Item2 + btn.TranslationY,
                                btn.Width, btn.Height),
                            btn.Command));

                    return;
                }
            }

            _handler.HandleSetScreenCommand(btn.StyleId, null);
        }
        private void UpdateAllScreenTapCommands()
        {
            foreach (var grid in _grids)
            {
                for (int i = 0; i < grid.Children.Count; i++)
                {
                    if (grid.Children[i] is RMapControlView btn)
                    {
                        UpdateScreenTapCommand(btn);
                    }
                }
            }
        }
    }
}
