/*
 * Exposes a resizable panel's settings as two-way bindable properties. Its Shrink, Extend and
 * AnimateLayout calls are handed to delegates that are assigned from outside the class. Layout
 * changes arrive through the public LayoutUpdated delegate field. The handler attached in the
 * constructor copies each rectangle's size into the size requests and keeps the rectangle as the
 * current layout.
 */
using System;
using Lanvatec.AppXam.Controls.Data;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    public class ExtendableView : RoundedCornersView
    {
        /// <summary>
        /// Every property here is two-way, so a binding source also sees values the view writes
        /// back; Orientation starts as BottomToTop.
        /// </summary>
        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(ExtendableViewOrientation), 
                        typeof(ExtendableView), ExtendableViewOrientation.BottomToTop, BindingMode.TwoWay);

        public static readonly BindableProperty MaxSizeProperty =
            BindableProperty.Create(nameof(MaxSize), typeof(double), 
                        typeof(ExtendableView), 200d, BindingMode.TwoWay);

        public static readonly BindableProperty MinSizeProperty =
            BindableProperty.Create(nameof(MinSize), typeof(double),
                        typeof(ExtendableView), 20d, BindingMode.TwoWay);

        public static readonly BindableProperty StateProperty = 
            BindableProperty.Create(nameof(State), typeof(ExtendableViewState), 
                        typeof(ExtendableView), ExtendableViewState.Shrunk, BindingMode.TwoWay);

        public static readonly BindableProperty CanDragProperty =
            BindableProperty.Create(nameof(CanDrag), typeof(bool),
                        typeof(ExtendableView), true, BindingMode.TwoWay);

        public ExtendableViewOrientation Orientation
        {
            get { return (ExtendableViewOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public double MaxSize
        {
            get { return (double)GetValue(MaxSizeProperty); }
            set { SetValue(MaxSizeProperty, value); }
        }

        public double MinSize
        {
            get { return (double)GetValue(MinSizeProperty); }
            set { SetValue(MinSizeProperty, value); }
        }

        public ExtendableViewState State
        {
            get { return (ExtendableViewState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public bool CanDrag
        {
            get { return (bool)GetValue(CanDragProperty); }
            set { SetValue(CanDragProperty, value); }
        }

        /// <summary>
        /// The three public methods only forward to these delegates; while one is null, its method
        /// does nothing and the completion callback never runs.
        /// </summary>
        public Action<Action> ShrinkAction { get; set; }
        public Action<double, Action> AnimateLayoutAction { get; set; }
        public Action<Action> ExtendAction { get; set; }

        /// <summary>
        /// Holds the last rectangle raised through LayoutUpdated, and an all-zero Rectangle before
        /// the first one.
        /// </summary>
        public Rectangle CurrentLayout => currentLayout;

        private Rectangle currentLayout;

        /// <summary>
        /// These are public delegate fields, not events, so any holder can invoke or reassign them;
        /// each starts as a no-op so invoking needs no null check, and assigning LayoutUpdated with
        /// = drops the constructor's handler.
        /// </summary>
        public EventHandler<Rectangle> LayoutUpdated = (e, s) => { };

        public EventHandler<Rectangle> DragDropped = (e, s) => { };

        public EventHandler<FlickDirection> Flicked = (e, s) => { };

        public EventHandler<Rectangle> ScreenDimensionsChanging = (e, s) => { };

        public EventHandler<Rectangle> ScreenDimensionsChanged = (e, s) => { };

        public ExtendableView()
        {
            // Only the width and height are applied as size requests; the rectangle's X and Y are
            // kept in currentLayout but not applied.
            LayoutUpdated += (s, e) =>
            {
                HeightRequest = e.Height;
                WidthRequest = e.Width;

                currentLayout = e;
            };
        }

        public void Shrink(Action onCompleted = null)
        {
            ShrinkAction?.Invoke(onCompleted);
        }

        public void AnimateLayout(double size, Action onCompleted = null)
        {
            AnimateLayoutAction?.Invoke(size, onCompleted);
        }

        public void Extend(Action onCompleted = null)
        {
            ExtendAction?.Invoke(onCompleted);
        }
    }
}
