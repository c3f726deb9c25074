/*
 * Sizes the detail view's image collection to its content by recalculating its height whenever its
 * ItemsSource is replaced.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using JallaTro.Localization;
using System.ComponentModel;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Item.ItemPocivalisce
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailView : ContentView
    {

        public DetailView()
        {
            InitializeComponent();

            // ImagesCollection exists only after InitializeComponent, so the handler is attached
            // here.
            ImagesCollection.PropertyChanged += OnImagesCollectionViewChanged;
        }

        void OnImagesCollectionViewChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ItemsSource"))
            {
                // Items are counted in rows of two, and a null source counts as zero; five items
                // give three rows, so the height becomes 126.
                var count = Math.Ceiling((double)(ImagesCollection.ItemsSource?.Cast<object>().Count() ?? 0) / 2);
                ImagesCollection.HeightRequest = 42 * count;
            }
        }
    }
}
