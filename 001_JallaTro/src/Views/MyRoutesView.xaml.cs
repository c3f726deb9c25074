/*
 * Builds the two data templates for the routes view: one creates a fresh item view per item, the
 * other places an icon label and an image in a padded grid. The image's converter is looked up by
 * key in the page's resources, then in the application's.
 */
using JallaTro.DataTemplates;
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;

namespace JallaTro.Views
{
    public partial class MyRoutesView
    {
        #region Data Templates

        private DataTemplate CreateItemViewTemplate()
        {
            return new DataTemplate(() => new DtItemView());
        }

        private DataTemplate CreateIconItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // Neither child is given a row or column, so both share the grid's single cell and
                // overlap.
                var grid = new Grid { Padding = new Thickness(0, 5, 5, 5) };

                var iconLabel = new DtLabel { VerticalTextAlignment = TextAlignment.Center };
                iconLabel.SetBinding(DtLabel.DtIconProperty, new Binding("DtIcon"));
                grid.Children.Add(iconLabel);

                var image = new Image { VerticalOptions = LayoutOptions.Center };
                // The converter is looked up each time the template creates a view. If no resource
                // is found, or it is not a converter, null is passed and Icon binds unconverted.
                image.SetBinding(Image.SourceProperty, new Binding("Icon", converter: FindStaticResource("ImagePathToImage") as IValueConverter));
                grid.Children.Add(image);

                return grid;
            });
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a key defined in both places resolves to the
            // page's value.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // A missing key yields null instead of an exception.
            return null;
        }

        #endregion
    }
}
