/*
 * Draws a titled, rounded frame around arbitrary content: a single open path runs from just right
 * of the title label clockwise around the view and stops on the left side, leaving a gap where the
 * title sits. Body and Color are bindable properties, and changes to them are forwarded through
 * the PropertyChanged handler. Every layout pass rebuilds the path geometry from the current size
 * and title label metrics, sets the body padding to clear the title, and reapplies the stroke
 * brush.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other
{
    [ContentProperty("Body")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BorderedView : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(
                propertyName: "Title",
                returnType: typeof(string),
                declaringType: typeof(CardView),
                defaultValue: default(string));

        /// <summary>
        /// Defaults to black. A change only repaints the stroke through OnPropertyChanged and
        /// leaves the geometry untouched.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(
                propertyName: "Color",
                returnType: typeof(Color),
                declaringType: typeof(CardView),
                defaultValue: Color.Black);

        /// <summary>
        /// Marked as the ContentProperty, so child elements written inside the tag in XAML land
        /// here and are then copied into BodyContainer.
        /// </summary>
        public static readonly BindableProperty BodyProperty =
            BindableProperty.Create(
                propertyName: "Body",
                returnType: typeof(View),
                declaringType: typeof(CardView),
                defaultValue: default(View));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public View Body
        {
            get { return (View)GetValue(BodyProperty); }
            set { SetValue(BodyProperty, value); }
        }

        /// <summary>
        /// Used both as the arc radius and as the offset where each straight side stops short of a
        /// corner.
        /// </summary>
        private int CornerRadius
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// Used as the gap between the path start and the title's right edge, as the body padding,
        /// and halved for the left side's end.
        /// </summary>
        private int ContentPadding
        {
            get
            {
                return 15;
            }
        }

        public BorderedView()
        {
            InitializeComponent();

            // Subscribed only after InitializeComponent, because the handler touches
            // BodyContainer, which exists only once the XAML has loaded.
            this.PropertyChanged += OnPropertyChanged;
            // The border is redrawn on every layout change, so the path keeps following the view's
            // current width and height.
            this.LayoutChanged += (s, e) => RefreshBorder();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Body is forwarded into the inner container, while Color triggers a stroke refresh
            // only; any other property is ignored here.
            if (e.PropertyName.Equals("Body"))
            {
                BodyContainer.Content = Body;
            }
            else if (e.PropertyName.Equals("Color"))
            {
                RefreshBorderColor();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }


        private void RefreshBorder()
        {
            // The whole point of the code below is drawing the following shape:
            //
            //    ####### Title ########
            //    #                    #
            //    #                    #
            //    #                    #
            //    #                    #
            //    #                    #
            //    ######################
            //
            // which is just one path object. Note that the coordinates of
            // the path are relative to the parent, not to the path itself, so
            // we need to account for that.

            // Coordinates of the starting point
            double x = TitleLabel.Width + ContentPadding;
            // Places the start at the vertical middle of the title, moved down by half the stroke
            // so the line is centred on that height.
            double y = TitleLabel.HeightRequest / 2 + BorderPath.StrokeThickness / 2;

            // Border should be width of the whole view and height in difference from size allocated.
            double width = this.Width;
            double height = this.Height;

            // Half of the border StrokeThickness
            double strokeThickness = BorderPath.StrokeThickness / 2;

            // Uses the label's requested height rather than its measured one, so the geometry
            // depends on HeightRequest being set on the label.
            double titleHeight = TitleLabel.HeightRequest;

            // Recomputed on every redraw from the app's explicitly chosen theme; any value other
            // than Dark, including Unspecified, gives black.
            if (Application.Current.UserAppTheme == Xamarin.Forms.OSAppTheme.Dark)
            {
                TitleLabel.TextColor = Color.White;
            }
            else
            {
                TitleLabel.TextColor = Color.Black;
            }

            // Example with a title 60 wide and 20 requested high and a stroke of 2: the path
            // starts at (75, 11), the top side ends at (width-6, 11), and the first arc reaches
            // (width-1, 16). The left side ends at (1, 27), because 15/2 is integer division and
            // gives 7.
            BorderPath.Data = new PathGeometry
            {
                Figures = new PathFigureCollection
                {
                    new PathFigure
                    {
                        // Left open so that no segment is drawn across the title between the left
                        // side's end and the start point.
                        IsClosed= false,
                        StartPoint= new Point(x, y),
                        Segments= new PathSegmentCollection
                        {
                            // Top panel
                            new LineSegment(new Point(width-CornerRadius - strokeThickness,
                                          titleHeight / 2 + strokeThickness)),
                            GetCornerArc(width-strokeThickness,
                                         CornerRadius + titleHeight /2 + strokeThickness),

                            // Right panel
                            new LineSegment(new Point(width-strokeThickness,
                                          height-CornerRadius)),
                            GetCornerArc(width-CornerRadius-strokeThickness,
                                         height-strokeThickness),

                            // Bottom panel
                            new LineSegment(new Point(CornerRadius+strokeThickness,
                                          height-strokeThickness)),
                            GetCornerArc(strokeThickness,
                                         height-strokeThickness-CornerRadius),

                            // Left panel
                            new LineSegment(new Point(strokeThickness, titleHeight+ ContentPadding/2))

                        }
                    }
                }
            };

            // The top inset of titleHeight + 7 matches the point where the left side ends, so the
            // body begins below the title and the gap.
            BodyContainer.Padding = new Thickness(
                ContentPadding,
                titleHeight + ContentPadding / 2,
                ContentPadding,
                ContentPadding
                );

            RefreshBorderColor();
        }


        /// <summary>
        /// Builds a small, clockwise arc of radius CornerRadius; because each call's endpoint is
        /// offset by that radius from the previous point, it rounds one corner.
        /// </summary>
        private ArcSegment GetCornerArc(double x, double y)
        {
            return new ArcSegment(new Point(x, y),
                                  new Size(CornerRadius, CornerRadius),
                                  45,
                                  SweepDirection.Clockwise,
                                  false);
        }

        private void RefreshBorderColor()
        {
            // Creates a new brush each time, so stroke colour changes take effect on the existing
            // path.
            BorderPath.Stroke = new SolidColorBrush(Color);
        }
    }
}
