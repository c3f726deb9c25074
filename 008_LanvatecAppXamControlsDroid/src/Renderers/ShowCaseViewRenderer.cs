/*
 * Shows and hides a tutorial overlay on the activity's decor view, driven by the ShowCaseView
 * element's ShowRequest and HideRequest events. Show builds a RelativeLayout holding a full-screen
 * dimmed shape drawn around the rendered Content and the rendered Notice, which is placed above or
 * under that shape. Focus must run before the notice is created, because it sets the shared
 * _calculator that positions the notice. Hide, or a tap on the shape, detaches and clears the
 * overlay.
 */
namespace Lanvatec.AppXam.Controls.Droid.Renderers
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using Caliburn.Micro;
    using Data.ShowCaseView;
    using Views;
    using View = Android.Views.View;

    public class ShowCaseViewRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<ShowCaseView, View>
    {
        /// <summary>
        /// Null while no overlay is shown, so Show does nothing if one is already showing and Hide
        /// does nothing if none is.
        /// </summary>
        private RelativeLayout _currShowCaseView;
        /// <summary>
        /// Replaced on every Show by Focus and read afterwards by CreateNativeView when it
        /// positions the notice.
        /// </summary>
        private Utility.ShowCaseViewCalculator _calculator;

        public ShowCaseViewRenderer(Context context) : base(context) { }

        /// <summary>
        /// Resolved from the IoC container on each access; the registered Context must be an
        /// Activity for DecorView to work.
        /// </summary>
        private Activity AppContext => IoC.Get<Context>() as Activity;
        private FrameLayout DecorView => (FrameLayout)AppContext.Window.DecorView;

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<ShowCaseView> e)
        {
            base.OnElementChanged(e);

            // Detaching the old element stops it from opening or closing overlays through this
            // renderer.
            if (e.OldElement != null)
            {
                e.OldElement.ShowRequest -= Show;
                e.OldElement.HideRequest -= Hide;
            }

            if (e.NewElement != null)
            {
                e.NewElement.ShowRequest += Show;
                e.NewElement.HideRequest += Hide;
            }
        }

        private void Show(object sender, ShowCaseViewOptions e)
        {
            if (_currShowCaseView == null)
            {
                var shape = Focus(Element.Content, e);
                var notice = CreateNativeView(Element.Notice, e);

                var backdrop = new RelativeLayout(Context);
                backdrop.AddView(shape);
                backdrop.AddView(notice);

                _currShowCaseView = backdrop;
                DecorView.AddView(backdrop);
            }
        }

        private void Hide(object sender, System.EventArgs e)
        {
            if (_currShowCaseView != null)
            {
                _currShowCaseView.RemoveAllViews();
                DecorView.RemoveView(_currShowCaseView);
                _currShowCaseView = null;
            }
        }

        private ShowCaseImageView Focus(Xamarin.Forms.View target, ShowCaseViewOptions options)
        {
            var backgroundColor = Android.Graphics.Color.Black;
            // An alpha of 90 out of 255 turns the black into a translucent dimming layer.
            backgroundColor.A = 90;

            var targetView = CreateNativeView(target);
            _calculator = new Utility.ShowCaseViewCalculator(targetView, options.ShapePadding);

            var shape = new ShowCaseImageView(Context, options);
            shape.SetParameters(backgroundColor, _calculator);
            shape.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);

            // The shape covers the whole screen, so a tap anywhere dismisses the overlay; Hide
            // ignores its event args.
            shape.Click += (s, e) => { Hide(this, null); };

            return shape;
        }

        private View CreateNativeView(Xamarin.Forms.View view, ShowCaseViewOptions options = null)
        {
            // Reuses the Forms view's existing renderer, otherwise creates one and attaches it so
            // later lookups find it.
            var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(view);

            if (renderer == null)
            {
                renderer = Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(view, Context);
                Xamarin.Forms.Platform.Android.Platform.SetRenderer(view, renderer);
            }

            var nativeView = renderer.View;
            // Brings the native view's layout up to date before it is measured or repositioned.
            renderer.Tracker.UpdateLayout();

            // Only the notice is created with options; the focus target keeps its own layout.
            if (options != null)
            {
                var decorViewWidth = DecorView.Width;
                var layoutHeight = 0;
                RelativeLayout.LayoutParams layoutParams = null;

                // Above fills from the top edge down to the shape's highest point, e.g. a highest
                // point of 400 px gives a height of 400. Under fills from the lowest point to the
                // bottom, e.g. decor height 1920 and lowest point 1200 give height 720 with top
                // margin 1200. Any other position leaves the height at 0 and the params null.
                if (options.NoticeVerticalPosition == VerticalPosition.Above)
                {
                    var highestPoint = _calculator.GetHighestPoint(options.Shape);
                    layoutHeight = (int)highestPoint;

                    layoutParams = new RelativeLayout.LayoutParams(decorViewWidth, layoutHeight)
                    {
                        BottomMargin = (int)(DecorView.Height - highestPoint)
                    };
                }
                else if (options.NoticeVerticalPosition == VerticalPosition.Under)
                {
                    var lowestPoint = _calculator.GetLowestPoint(options.Shape);
                    layoutHeight = (int)(DecorView.Height - lowestPoint);

                    layoutParams = new RelativeLayout.LayoutParams(decorViewWidth, layoutHeight)
                    {
                        TopMargin = (int)lowestPoint
                    };
                }

                var metrics = Resources.DisplayMetrics;
                var pixelDensity = metrics.Density;

                nativeView.LayoutParameters = layoutParams;
                // Forms layout takes device-independent units, so pixel sizes are divided by
                // density, e.g. 1080 px at density 3 gives 360; the native layout then turns the
                // requested size back into pixels.
                view.Layout(new Xamarin.Forms.Rectangle(0, 0, decorViewWidth / pixelDensity, layoutHeight / pixelDensity));
                nativeView.Layout(0, 0, (int)(view.WidthRequest * pixelDensity), (int)(view.HeightRequest * pixelDensity));
            }

            return nativeView;
        }
    }
}
