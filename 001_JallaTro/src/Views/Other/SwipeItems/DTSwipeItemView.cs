/*
 * A swipe action tile: a padded container around a frame whose fill and corner radius come from
 * Color and CornerRadius. The frame holds an icon over a caption in two equal grid rows. Every
 * visual property is bound from this view, so it can still change after construction. Delete
 * builds a preset red, localized delete action for a given command.
 */
using JallaTro.Localization.Manager;
using Caliburn.Micro;
using JallaTro.Resources;
using Lanvatec.AppXam.Controls;
using System.Windows.Input;
using Xamarin.Forms;

namespace JallaTro.Views.Other.SwipeItems
{
    /// <summary>
    /// Swipe action drawn as a coloured tile with an icon over a caption.
    /// </summary>
    public class DTSwipeItemView : SwipeItemView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(DTSwipeItemView));
        /// <summary>
        /// Defaults are white text, the default icon, no fill colour and a corner radius of 5.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DTSwipeItemView), Color.White);
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(DtLabelNames), typeof(DTSwipeItemView), DtLabelNames.dt_default);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(DTSwipeItemView), Color.Default);
        /// <summary>
        /// Padding around the frame; the default is 5 on the left, top and bottom and none on the
        /// right.
        /// </summary>
        public static readonly BindableProperty BodyPaddingProperty = BindableProperty.Create(nameof(BodyPadding), typeof(Thickness), typeof(DTSwipeItemView), new Thickness(5, 5, 0, 5));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(DTSwipeItemView), 5f);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public DtLabelNames Icon { get => (DtLabelNames)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public Thickness BodyPadding { get => (Thickness)GetValue(BodyPaddingProperty); set => SetValue(BodyPaddingProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }

        public DTSwipeItemView()
        {
            // Fixed width of 100 units, filling the height of the swipe row.
            WidthRequest = 100;
            VerticalOptions = LayoutOptions.FillAndExpand;

            // The icon sits at the bottom of the upper row and the caption at the top of the lower
            // row, so the pair meets at the tile's middle.
            var icon = new DtLabel { FontSize = 13, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End };
            icon.SetBinding(DtLabel.DtIconProperty, new Binding(nameof(Icon), source: this));
            icon.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            var text = new Label { HorizontalTextAlignment = TextAlignment.Center };
            text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            text.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            // Row 1 is the lower of the two equal star rows.
            Grid.SetRow(text, 1);

            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.Children.Add(icon);
            grid.Children.Add(text);

            // Only a 5-unit left inner padding, with no shadow.
            var frame = new Frame { Padding = new Thickness(5, 0, 0, 0), HasShadow = false, Content = grid };
            frame.SetBinding(BackgroundColorProperty, new Binding(nameof(Color), source: this));
            frame.SetBinding(Frame.CornerRadiusProperty, new Binding(nameof(CornerRadius), source: this));

            var body = new ContentView { BackgroundColor = Color.Transparent, Content = frame };
            body.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding(nameof(BodyPadding), source: this));
            Content = body;
        }

        /// <summary>
        /// Command is a member of the base SwipeItemView. The caption is lower-cased after
        /// localization. The red colour is taken from ResourcesManager through the Caliburn.Micro
        /// IoC container, which must be able to supply it by the time this runs.
        /// </summary>
        public static DTSwipeItemView Delete(ICommand command) => new DTSwipeItemView
        {
            Text = LocalizationManager.Localize("Delete").ToLower(),
            Icon = DtLabelNames.dt_kos,
            Color = IoC.Get<ResourcesManager>().ColorRed,
            Command = command
        };
    }
}
