/*
 * Lays out a scrollable column of saved locations, creating one SavedLocationItemView per item in
 * the given order and adding it to the Container layout.
 */
using JallaTro.Abstract;
using JallaTro.Service;
using JallaTro.ViewModels;
using JallaTro.ViewModels.Other;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JallaTro.Views.Other.ZemljevidWrapperComponents
{
    public partial class SavedLocationsView : ScrollView
    {
        public SavedLocationsView(IEnumerable<SavedLocationInfo> items)
        {
            InitializeComponent();
            // Enumerates items once, so an empty sequence leaves Container with no rows.
            foreach(var item in items)
            {
                AddItem(item);
            }
        }

        private void AddItem(SavedLocationInfo item)
        {
            var view = new SavedLocationItemView(item);
            Container.Children.Add(view);
        }
    }
}
