/*
 * Resizes an extendable view vertically from touch input, keeping the top edge fixed for
 * TopToBottom views and the bottom edge fixed for BottomToTop views. BeginTouch snapshots the
 * layout, time and touch point. MoveTouch sets the height from the finger's offset against that
 * snapshot. FinishTouch then either reports a flick direction or raises DragDropped. Layout
 * rectangles hold view units multiplied by _density, in _currentLayout shared with the base class.
 * Rotation and MaxSize changes rebuild that layout, and three helpers compute the shrunk, middle
 * and extended rectangles.
 */
using System;
using Lanvatec.AppXam.Controls.Interface;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls.Data.TransformActions
{
    public class VerticalTransformAction : TransformAction, ITransformAction
    {
        /// <summary>
        /// Flick limits: elapsed milliseconds and touch-coordinate distance. A 30 ms, 50-unit swipe
        /// is a flick, but a 120 ms swipe is not.
        /// </summary>
        int flickTimeThreshold = 100;
        int flickDistanceThreshold = 40;
        /// <summary>
        /// Set in BeginTouch so each move is computed from the gesture's start, not added up step
        /// by step.
        /// </summary>
        Rectangle rectBeforeTransform;
        DateTime timeBeforeTransform;
        ScreenCoordinates transformStartTouchPoint;
        

        public VerticalTransformAction(ExtendableView view, double density, double screenWidth, double screenHeight) 
            : base(view, density, screenWidth, screenHeight) { }

        public void HandleScreenOrientationChange(bool isPortrait)
        {
            // Converts the stored pixel sizes to view units and swaps them in landscape; 1080x1920
            // at density 3 in landscape gives 640x360.
            var dimensionsChangedTo = new Rectangle(0, 0, isPortrait ? _screenWidth / _density : _screenHeight / _density,
                    isPortrait ? _screenHeight / _density : _screenWidth / _density);

            // Changing fires before _isPortrait and the layout update, and Changed fires after,
            // because RefreshLayout reads _isPortrait.
            _view.ScreenDimensionsChanging?.Invoke(this, dimensionsChangedTo);
            _isPortrait = isPortrait;
            RefreshLayout();
            _view.ScreenDimensionsChanged?.Invoke(this, dimensionsChangedTo);
        }

        protected override void RefreshLayout() {
            double screenWidth = _isPortrait ? _screenWidth : _screenHeight;
            double screenHeight = _isPortrait ? _screenHeight : _screenWidth;
            // Current height as a fraction of MaxSize in pixels; multiplying back below restores
            // the same height, so rotation only changes width and, for bottom anchoring, Y.
            double layoutPercentage = _currentLayout.Height / (_view.MaxSize * _density);
            // Full screen width in pixels, less the horizontal margins.
            double layoutWidth = screenWidth - _view.Margin.HorizontalThickness * _density;

            if (_view.Orientation == ExtendableViewOrientation.TopToBottom)
            {
                SetLayout(new Rectangle(_currentLayout.X, _currentLayout.Y,
                        layoutWidth,
                        _view.MaxSize * layoutPercentage * _density), "RefreshSize");
            }
            else if (_view.Orientation == ExtendableViewOrientation.BottomToTop)
            {
                // Places the top edge so the bottom edge meets the screen bottom.
                SetLayout(new Rectangle(_currentLayout.X, screenHeight - _view.MaxSize * layoutPercentage * _density,
                       layoutWidth,
                    _view.MaxSize * layoutPercentage * _density), "RefreshSize");
            }
        }

        protected override void RefreshMaxSize()
        {
            var value = _view.MaxSize;

            // Acts only when the new MaxSize is below the view's current height; a larger MaxSize
            // leaves the layout as it is.
            if (value < _view.Height)
            {
                double screenHeight = _isPortrait ? _screenHeight : _screenWidth;
                if (_view.Orientation == ExtendableViewOrientation.BottomToTop)
                {
                    // Keeps the bottom edge on the screen bottom while shrinking to the new
                    // MaxSize.
                    SetLayout(new Rectangle(_currentLayout.X, screenHeight - value * _density, _currentLayout.Width, value * _density), "RefreshMaxSize");
                }
                else if (_view.Orientation == ExtendableViewOrientation.TopToBottom)
                {
                    SetLayout(new Rectangle(_currentLayout.X, _currentLayout.Y, _currentLayout.Width, value * _density), "RefreshMaxSize");
                }
            }
        }

        public override void BeginTouch(double x, double y)
        {
            if (_view.CanDrag)
            {
                // Rectangle.Zero marks an unset layout, which is built from the view's bounds
                // minus margins, in pixels.
                if (_currentLayout.Equals(Rectangle.Zero))
                {
                    _currentLayout = new Rectangle(_view.X * _density, _view.Y * _density, (_view.Width - _view.Margin.HorizontalThickness) * _density, (_view.Height - _view.Margin.VerticalThickness) * _density);
                }

                _transforming = true;

                rectBeforeTransform = _currentLayout;
                timeBeforeTransform = DateTime.UtcNow;
                transformStartTouchPoint = new ScreenCoordinates(x, y);
            }

            // The base handler runs even when dragging is disabled.
            base.BeginTouch(x, y);
        }


        public override void MoveTouch(double x, double y)
        {
            if (_transforming && _view.CanDrag)
            {
                // Positive when the finger moved down since BeginTouch.
                var yDistance = y - transformStartTouchPoint.Y;

                if (_view.Orientation == ExtendableViewOrientation.BottomToTop)
                {
                    // The top edge follows the finger and the height changes inversely. With Y
                    // 1500, height 420 and a drag up of 100, the result is Y 1400 and height 520.
                    SetLayout(new Rectangle(rectBeforeTransform.X, rectBeforeTransform.Y + yDistance, rectBeforeTransform.Width, rectBeforeTransform.Height - yDistance), "MoveTouch");
                } else if (_view.Orientation == ExtendableViewOrientation.TopToBottom)
                {
                    // Only the height changes; the top edge stays put.
                    SetLayout(new Rectangle(rectBeforeTransform.X, rectBeforeTransform.Y, rectBeforeTransform.Width, rectBeforeTransform.Height + yDistance), "MoveTouch");
                }
            } else if (_transforming && !_view.CanDrag) {
                // Disabling drag mid-gesture ends the transform, so later moves are ignored.
                _transforming = false;
            }

            base.MoveTouch(x, y);
        }


        public override void FinishTouch(double x, double y)
        {
            // A null start point means no draggable BeginTouch has happened yet.
            if (_view.CanDrag && transformStartTouchPoint != null)
            {
                _transforming = false;
                var timeAfterTransform = DateTime.UtcNow;

                // Time since BeginTouch, compared with the flick threshold.
                double time = timeAfterTransform.Subtract(timeBeforeTransform).TotalMilliseconds;

                
                double yDistance = y - transformStartTouchPoint.Y;
                FlickDirection flickDirection = FlickDirection.None;

                // A flick needs both conditions. An 80 ms gesture with yDistance -60 on a
                // BottomToTop view gives Extend.
                if (time < flickTimeThreshold)
                {
                    if (Math.Abs(yDistance) > flickDistanceThreshold)
                    {
                        if (_view.Orientation == ExtendableViewOrientation.TopToBottom)
                        {
                            // Flick direction means "extend" or "shrink" relative to the anchor.
                            // Dragging down opens a top-anchored panel, while for a
                            // bottom-anchored one the same gesture is reported as Shrink.
                            flickDirection = yDistance > 0 ? FlickDirection.Extend : FlickDirection.Shrink;
                        } else if (_view.Orientation == ExtendableViewOrientation.BottomToTop)
                        {
                            flickDirection = yDistance > 0 ? FlickDirection.Shrink : FlickDirection.Extend;
                        }
                    }
                }

                if (flickDirection == FlickDirection.None)
                {
                    // A slow or short gesture is reported as a drop with the base's
                    // _currentXamLayout.
                    _view.DragDropped?.Invoke(this, _currentXamLayout);
                }
                else
                {
                    _view.Flicked?.Invoke(this, flickDirection);
                }
			}

            // The base handler runs whether or not a drag ended.
            base.FinishTouch(x, y);
        }

        protected override bool CheckBounds(Rectangle rect)
        {
            // Inclusive pixel range; MinSize 50, MaxSize 300 and density 2 allow heights 100 to
            // 600.
            return rect.Height >= _view.MinSize * _density && rect.Height <= _view.MaxSize * _density;
        }

        public Rectangle GetShrinkedPosition()
        {
            if (_view.Orientation == ExtendableViewOrientation.TopToBottom)
            {
                // Height at MinSize. Other orientations get Rectangle.Zero.
                return new Rectangle(_currentLayout.X, _currentLayout.Y, _currentLayout.Width, _view.MinSize * _density);
            }

            if (_view.Orientation == ExtendableViewOrientation.BottomToTop)
            {
                // The bottom edge aligns with the main page height converted to pixels.
                return new Rectangle(_currentLayout.X, Application.Current.MainPage.Height * _density - _view.MinSize * _density, _currentLayout.Width, _view.MinSize * _density);
            }

            return Rectangle.Zero;
        }

        /// <summary>
        /// y is a height in view units, not a coordinate.
        /// </summary>
        public Rectangle GetMiddlePosition(double y)
        {
            if (_view.Orientation == ExtendableViewOrientation.TopToBottom)
            {
                return new Rectangle(_currentLayout.X, _currentLayout.Y, _currentLayout.Width, y * _density);
            }

            if (_view.Orientation == ExtendableViewOrientation.BottomToTop)
            {
                return new Rectangle(_currentLayout.X, Application.Current.MainPage.Height * _density - y * _density, _currentLayout.Width, y * _density);
            }

            return Rectangle.Zero;
        }

        public Rectangle GetExtendedPosition()
        {
            if (_view.Orientation == ExtendableViewOrientation.TopToBottom)
            {
                // Height at MaxSize, anchored the same way as the other two helpers.
                return new Rectangle(_currentLayout.X, _currentLayout.Y, _currentLayout.Width, _view.MaxSize * _density);
            }

            if (_view.Orientation == ExtendableViewOrientation.BottomToTop)
            {
                return new Rectangle(_currentLayout.X, Application.Current.MainPage.Height * _density - _view.MaxSize * _density, _currentLayout.Width, _view.MaxSize * _density);
            }

            return Rectangle.Zero;
        }
    }
}
