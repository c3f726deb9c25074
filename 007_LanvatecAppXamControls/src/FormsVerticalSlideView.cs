/*
 * Implements a panel that slides along the Y axis by changing TranslationY, driven by touch
 * positions pushed into the public DragStart, DragMove and DragEnd delegates. Positions are
 * handled with Offset removed, and a drag moves the view only while its extent stays strictly
 * between MinSize and MaxSize. On release the view snaps through the shared Animate routine to the
 * nearest of MinSize, the sorted Anchors or MaxSize. State, CurrentAnchor and CanDrag change along
 * the way, and LayoutUpdated, LayoutDragged and StateChanged report extents and state changes.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Lanvatec.AppXam.Controls.Data;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Linq;

namespace Lanvatec.AppXam.Controls
{
    public class FormsVerticalSlideView : RoundedCornersView
    {
        /// <summary>
        /// Set by a permitted DragStart, cleared on release or when CanDrag turns off mid-drag; the
        /// two initial values are the reference point for each move.
        /// </summary>
        private bool dragging = false;

        private double initialTouchY;

        private double initialTranslationY;

        /// <summary>
        /// Lets only the first Offset change move the view; later changes leave TranslationY alone.
        /// </summary>
        private bool offsetSet = false;

        public static readonly BindableProperty CanDragProperty =
            BindableProperty.Create(nameof(CanDrag), typeof(bool), 
                        typeof(FormsVerticalSlideView), true, BindingMode.TwoWay);

        public static readonly BindableProperty MaxSizeProperty =
            BindableProperty.Create(nameof(MaxSize), typeof(double), 
                        typeof(FormsVerticalSlideView), 400d, BindingMode.TwoWay);
                        
        /// <summary>
        /// The creator gives each instance its own empty list instead of one shared default.
        /// </summary>
        public static readonly BindableProperty AnchorsProperty =
            BindableProperty.Create(nameof(Anchors), typeof(List<double>), 
                        typeof(FormsVerticalSlideView), null, BindingMode.TwoWay,
                        defaultValueCreator: b => new List<double>());

        public static readonly BindableProperty MinSizeProperty =
            BindableProperty.Create(nameof(MinSize), typeof(double),
                        typeof(FormsVerticalSlideView), 100d, BindingMode.TwoWay);

        public static readonly BindableProperty OffsetProperty =
            BindableProperty.Create(nameof(Offset), typeof(double),
                        typeof(FormsVerticalSlideView), 0d, BindingMode.TwoWay);

        public static readonly BindableProperty StateProperty =
            BindableProperty.Create(nameof(State), typeof(VerticalSlideViewState), 
                        typeof(FormsVerticalSlideView), VerticalSlideViewState.Closed, BindingMode.TwoWay);

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), 
                        typeof(VerticalSlideViewOrientation), 
                        typeof(FormsVerticalSlideView), 
                        VerticalSlideViewOrientation.BottomToTop, BindingMode.TwoWay);

        public bool CanDrag
        {
            get { return (bool)GetValue(CanDragProperty); }
            set { SetValue(CanDragProperty, value); }
        }

        public double MaxSize
        {
            get { return (double)GetValue(MaxSizeProperty); }
            set { SetValue(MaxSizeProperty, value); }
        }

        public List<double> Anchors
        {
            get { return (List<double>)GetValue(AnchorsProperty); }
            set { SetValue(AnchorsProperty, value); }
        }

        public double MinSize
        {
            get { return (double)GetValue(MinSizeProperty); }
            set { SetValue(MinSizeProperty, value); }
        }

        public double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        public VerticalSlideViewState State
        {
            get { return (VerticalSlideViewState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public VerticalSlideViewOrientation Orientation
        {
            get { return (VerticalSlideViewOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// -1 means no anchor; SetState resets it to -1 for every state other than Anchored.
        /// </summary>
        public int CurrentAnchor { get; private set; } = -1;

        /// <summary>
        /// Public delegate fields so outside code can push touch Y values in; the constructor
        /// attaches the handlers that do the work.
        /// </summary>
        public EventHandler<double> DragStart = (e, s) => { };

        public EventHandler<double> DragMove = (e, s) => { };

        public EventHandler<double> DragEnd = (e, s) => { };

        private EventHandler<double> _layoutUpdated = (e, s) => { };

        public event EventHandler<double> LayoutUpdated
        {
            add { _layoutUpdated += value; }
            remove { _layoutUpdated -= value; }
        }

        private EventHandler<double> _layoutDragged = (e, s) => { };

        public event EventHandler<double> LayoutDragged
        {
            add { _layoutDragged += value; }
            remove { _layoutDragged -= value; }
        }

        private EventHandler<VerticalSlideViewState> _stateChanged = (e, s) => { };

        public event EventHandler<VerticalSlideViewState> StateChanged
        {
            add { _stateChanged += value; }
            remove { _stateChanged -= value; }
        }

        /// <summary>
        /// Cleared only while OnScreenOrientationChange repositions the view, so that shift is not
        /// reported through LayoutUpdated.
        /// </summary>
        private bool emitLayoutUpdate = true;

        public FormsVerticalSlideView()
        {
            DragStart += (s, y) => { OnDragStart(y); };

            DragMove += (s, y) => OnDragMove(y);

            DragEnd += (s, y) => OnDragEnd(y);

            SizeChanged += (s, e) => RefreshLayout();

            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reports the extent with Offset removed: with Offset 50 and TranslationY -350 the
            // value is 400.
            if (e.PropertyName.Equals(nameof(TranslationY)) && emitLayoutUpdate)
            {
                _layoutUpdated(this, -TranslationY + Offset);
            }
            else if (e.PropertyName.Equals(nameof(Offset)) && !offsetSet)
            {
                // Assigning TranslationY re-enters this handler, which then reports an extent of
                // 0.
                TranslationY = Offset;
                offsetSet = true;
            }
            else if (e.PropertyName.Equals(nameof(MinSize)) && State == VerticalSlideViewState.Closed)
            {
                // An extent beyond the new MinSize while Closed sets State directly to Dragging,
                // bypassing SetState, so no StateChanged is raised.
                var intersection = Orientation == VerticalSlideViewOrientation.TopToBottom ?
                    TranslationY - Offset :
                    Offset - TranslationY;

                if (intersection > MinSize)
                    State = VerticalSlideViewState.Dragging;
            }
        }

        private void OnDragStart(double y)
        {
            if (CanDrag)
            {
                dragging = true;
                initialTouchY = y;
                // Stored with Offset removed, the same coordinate CheckBounds works in.
                initialTranslationY = TranslationY - Offset;
            }
        }

        private void OnDragMove(double y)
        {
            if (dragging)
            {
                if (CanDrag)
                {
                    // Example: touch started at 500 with relative translation -200; a move to 450
                    // gives -250, which BottomToTop treats as an extent of 250.
                    var newTranslation = y + initialTranslationY - initialTouchY;

                    // Moves outside the limits are dropped, so the view stays at its last accepted
                    // position instead of being clamped.
                    if (CheckBounds(newTranslation))
                    {
                        TranslationY = newTranslation + Offset;
                        _layoutDragged(this, -newTranslation);

                        SetState(VerticalSlideViewState.Dragging);
                    }
                }
                else dragging = false;
            }
        }

        private async void OnDragEnd(double y)
        {
            dragging = false;

            // The y argument is replaced by the extent from the current translation, and snapping
            // runs whether or not a drag was accepted.
            y = Orientation == VerticalSlideViewOrientation.TopToBottom ?
                TranslationY - Offset : 
                Offset - TranslationY;

            var anchors = Anchors.Select(a => a).ToList();
            anchors.Sort();

            // Bracketing the sorted copy makes index 0 mean closed and the last index mean open.
            anchors.Insert(0, MinSize);
            anchors.Add(MaxSize);

            double? lowerAnchor = null, upperAnchor = null;

            for (int i = 0; i < anchors.Count - 1; i++) 
            {
                if (anchors[i] <= y && y <= anchors[i + 1])
                {
                    lowerAnchor = anchors[i];
                    upperAnchor = anchors[i + 1];

                    break;
                }
            }

            // An extent outside MinSize to MaxSize matches no interval, so the view is left where
            // it is.
            if (!lowerAnchor.HasValue || !upperAnchor.HasValue) return;

            var bottomDelta = upperAnchor - y;
            var topDelta = y - lowerAnchor;

            // Ties go to the upper end. Example: MinSize 100, Anchors [250], MaxSize 400, extent
            // 200: interval 100 to 250, distances 100 and 50, so 250 at index 1 wins.
            var openingAnchor = anchors
                .IndexOf(topDelta < bottomDelta ? lowerAnchor.Value : upperAnchor.Value);

            if (openingAnchor == 0)
            {
                await Close();
            }
            else if (openingAnchor == anchors.Count - 1)
            {
                await Open();
            }
            else
            {
                // Maps the sorted value back to its index in the unsorted Anchors list, which
                // OpenToAnchor expects.
                await OpenToAnchor(Anchors.IndexOf(anchors[openingAnchor]));
            }
        }

        public void OnScreenOrientationChange(double previousHeight)
        {
            if (TranslationY != 0)
            {
                // The net effect shifts TranslationY by HeightRequest minus previousHeight:
                // previousHeight 800, TranslationY -300 and HeightRequest 600 give -500.
                var margin = previousHeight - TranslationY;

                emitLayoutUpdate = false;

                TranslationY = HeightRequest - margin;

                emitLayoutUpdate = true;
            }
        }

        public void RefreshLayout()
        {
            // Only non-TopToBottom panels that are Open are re-pinned, to -Height plus Offset, so
            // the full height stays shown after a size change.
            if (Orientation != VerticalSlideViewOrientation.TopToBottom)
            {
                if (Height != -TranslationY)
                {
                    if (State == VerticalSlideViewState.Open)
                    {
                        TranslationY = -Height + Offset;
                    }
                }
            }
        }

        public async Task Animate(double height, VerticalSlideViewState final, Action onCompleted = null)
        {
            // Returns without running onCompleted when already in the requested state.
            if (final == State) return;

            // Turns the extent into a TranslationY target: BottomToTop with MaxSize 400 and Offset
            // 50 animates to -350, which LayoutUpdated reports as 400.
            height += Orientation == VerticalSlideViewOrientation.TopToBottom ? Offset : -Offset;

            // Passing through Dragging clears CurrentAnchor and raises StateChanged if the state
            // differs.
            SetState(VerticalSlideViewState.Dragging);

            if (Orientation == VerticalSlideViewOrientation.TopToBottom)
            {
                if (TranslationY != height)
                {
                    // With CanDrag off, a drag in progress ends at its next move and new drags are
                    // refused until the translation finishes.
                    CanDrag = false;

                    await this.TranslateTo(TranslationX, height, easing: Easing.CubicInOut);

                    CanDrag = true;
                }
            }
            else
            {
                if (TranslationY != -height)
                {
                    CanDrag = false;

                    await this.TranslateTo(TranslationX, -height, easing: Easing.CubicInOut);

                    CanDrag = true;
                }
            }

            SetState(final);

            onCompleted?.Invoke();
        }

        public async Task Open(Action onCompleted = null)
        {
            await Animate(MaxSize, VerticalSlideViewState.Open, onCompleted);
        }

        public async Task Close(Action onCompleted = null)
        {
            await Animate(MinSize, VerticalSlideViewState.Closed, onCompleted);
        }

        public async Task OpenToAnchor(int id, Action onCompleted = null)
        {
            // Ids at or beyond the anchor count, or equal to the current anchor, do nothing.
            if (Anchors.Count > id && id != CurrentAnchor)
            {
                // Set directly so moving between two anchors is not skipped by Animate's
                // already-in-state check; Animate's own switch to Dragging then raises no
                // StateChanged.
                State = VerticalSlideViewState.Dragging;

                await Animate(Anchors[id], VerticalSlideViewState.Anchored, onCompleted);

                // Assigned after Animate, whose SetState calls reset it to -1 along the way.
                CurrentAnchor = id;
            }
        }

        private void SetState(VerticalSlideViewState state)
        {
            if (state != VerticalSlideViewState.Anchored)
            {
                CurrentAnchor = -1;
            }

            var oldState = State;

            State = state;

            // StateChanged fires only on a real change, so a drag's repeated Dragging states raise
            // it once.
            if (oldState != state)
            {
                _stateChanged(this, state);
            }
        }

        private bool CheckBounds(double translationY)
        {
            if (Orientation == VerticalSlideViewOrientation.TopToBottom)
            {
                // Bounds are exclusive, so a drag stops just short of both limits; BottomToTop
                // negates the value because opening moves the view up.
                return translationY > MinSize && translationY < MaxSize;
            }
            else
            {
                return -translationY > MinSize && -translationY < MaxSize;
            }
        }
    }
}
