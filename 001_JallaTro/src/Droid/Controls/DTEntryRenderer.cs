using Android.Content;
using Android.Graphics;
using Android.Widget;
using AndroidX.Core.View;
using Caliburn.Micro;
using JallaTro.Resources;
using NLog;
using Lanvatec.AppXam.Controls.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Entry = Xamarin.Forms.Entry;

namespace JallaTro.Droid.Controls
{
    /// <summary>
    /// Entry renderer that draws a rounded stroke border, clips its content to rounded corners and
    /// raises the view by elevation.
    /// </summary>
    public class DTEntryRenderer : EntryRenderer
    {
        private NLog.Logger logger = LogManager.GetCurrentClassLogger();

        // Application context density factor.
        private double _density;

        // This is used for setting the actual shape of the control.
        private RoundedCornersOutlineProvider _outlineProvider;

        public DTEntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var mgr = IoC.Get<ResourcesManager>();

                var entry = Control;
                // All eight radii are the same value, giving four equal corners; the null inset
                // arguments make a plain outline without an inner cut-out.
                var bgDrawable = new Android.Graphics.Drawables.ShapeDrawable(new Android.Graphics.Drawables.Shapes.RoundRectShape(new float[] { _radius, _radius, _radius, _radius, _radius, _radius, _radius, _radius }, null, null));
                bgDrawable.Paint.Color = mgr.SeparatorColor.ToAndroid();
                // Stroke style draws only a border in the separator color, leaving the inside
                // unfilled.
                bgDrawable.Paint.StrokeWidth = 3f;
                bgDrawable.Paint.SetStyle(Paint.Style.Stroke);
                entry.Background = bgDrawable;


                _density = Resources.DisplayMetrics.Density;

                // We need to take advantage of API 21 to make any discernible change to the elevation:
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    // This is the actual provider that edits the shape of our drawn content:
                    _outlineProvider = new RoundedCornersOutlineProvider(_density, _radius);
                    // The outline provider shapes both the elevation shadow and, with
                    // ClipToOutline, the drawn area.
                    OutlineProvider = _outlineProvider;

                    // We also need to tell the canvas to clip the content that lies outside the shape:
                    ClipToOutline = true;
                }


                ViewCompat.SetElevation(this, 10f);

            }
        }

        /// <summary>
        /// Depends on _outlineProvider, which is only assigned in OnElementChanged when an element
        /// is set; the clip must be set before base.Draw so the content is cut to the rounded
        /// shape.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            if (_outlineProvider == null)
            {
                base.Draw(canvas);
                return;
            }
            (RectF, float[]) tuple = _outlineProvider.GetOutlineRoundRect(Width, Height);
            RectF bounds = tuple.Item1;
            float[] radii = tuple.Item2;
            // The path is reused for every draw, so it is reset first to keep old shapes from
            // piling up.
            _clipPath.Reset();
            _clipPath.AddRoundRect(bounds, radii, Path.Direction.Ccw);
            _clipPath.Close();
            canvas.ClipPath(_clipPath);
			base.Draw(canvas);
        }

        private readonly Path _clipPath = new();

        /// <summary>
        /// Corner radius shared by the border drawable and the outline provider.
        /// </summary>
        private float _radius = 15f;

    }
}
