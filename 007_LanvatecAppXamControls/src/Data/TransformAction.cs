/*
 * Base for objects that move and resize an ExtendableView. It keeps the view's current layout
 * rectangle in device pixels and lets subclasses decide whether a new rectangle is allowed. When a
 * rectangle is accepted, it notifies both RequestLayout listeners and the view's LayoutUpdated
 * callback. The constructor subscribes to the view's property changes, so subclasses can react to
 * margin and maximum-size updates, and virtual touch hooks support drag handling.
 */
using System;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls.Data
{
    public abstract class TransformAction
    {
        protected readonly ExtendableView _view;
        protected readonly double _density;
        protected readonly double _screenWidth;
        protected readonly double _screenHeight;

        protected bool _isPortrait;
        protected bool _transforming;

        protected Rectangle _currentLayout { get; set; }

        /// <summary>
        /// Converts the pixel layout into Xamarin units by dividing every component by the density,
        /// recomputed on each read; with density 2, a layout of (100, 40, 300, 200) becomes (50,
        /// 20, 150, 100).
        /// </summary>
        protected Rectangle _currentXamLayout =>
            new Rectangle(_currentLayout.X / _density, _currentLayout.Y / _density, _currentLayout.Width / _density,
                _currentLayout.Height / _density);

        public ExtendableView View => _view;
        public Rectangle CurrentLayout => _currentLayout;
        public Rectangle CurrentXamLayout => _currentXamLayout;
        public EventHandler<Rectangle> RequestLayout { get; set; }

        public TransformAction(ExtendableView view, double density, double screenWidth, double screenHeight)
        {
            this._view = view;
            this._density = density;
            this._screenWidth = screenWidth;
            this._screenHeight = screenHeight;
            this._view.PropertyChanged += OnViewPropertyChanged;
        }

        private void OnViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Margin changes always trigger RefreshLayout, but MaxSize changes are ignored while
            // _transforming is set.
            if (e.PropertyName.Equals("Margin"))
                RefreshLayout();
            else if (e.PropertyName.Equals("MaxSize") && !_transforming)
                RefreshMaxSize();
        }

        /// <summary>
        /// The rectangle is stored and broadcast only if the subclass's CheckBounds accepts it or
        /// overrideBounds is true. RequestLayout receives the pixel rectangle and LayoutUpdated the
        /// density-scaled one.
        /// </summary>
        public void SetLayout(Rectangle rect, string loggerName = "", bool overrideBounds = false)
        {
            if (CheckBounds(rect) || overrideBounds)
            {
                _currentLayout = rect;
                RequestLayout?.Invoke(this, _currentLayout);
                _view.LayoutUpdated?.Invoke(this, _currentXamLayout);
            }
        }

        public Rectangle GetLayout()
        {
            return this._currentLayout;
        }

        protected abstract bool CheckBounds(Rectangle rect);
        protected abstract void RefreshLayout();
        protected abstract void RefreshMaxSize();

        public virtual void BeginTouch(double x, double y)
        {
        }

        public virtual void MoveTouch(double x, double y)
        {
            // Any drag movement puts the view into the Middle state; overrides that skip the base
            // call lose this.
            _view.State = ExtendableViewState.Middle;
        }

        public virtual void FinishTouch(double x, double y)
        {
        }
    }
}
