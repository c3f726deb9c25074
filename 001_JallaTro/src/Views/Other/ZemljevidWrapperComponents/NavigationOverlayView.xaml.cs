/*
 * Shows a slide-up overlay that hosts a navigation view model inside a window control. The
 * constructor wires the close and title-tap commands, sets the subtitle from the route title and
 * the title from the route's last waypoint, then binds the view model to a new NaPotiView used as
 * the window body. HeaderPadding is mirrored into the window on every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Settings;
using JallaTro.ViewModels;
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other.ZemljevidWrapperComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationOverlayView : FormsVerticalSlideView
    {
        public static readonly BindableProperty HeaderPaddingProperty =
            BindableProperty.Create(nameof(HeaderPadding), typeof(Thickness), typeof(WindowView), default(Thickness), BindingMode.TwoWay);
        public Thickness HeaderPadding
        {
            get => (Thickness)GetValue(HeaderPaddingProperty);
            set => SetValue(HeaderPaddingProperty, value);
        }

        /// <summary>
        /// Resolved from the IoC container on every read, not cached.
        /// </summary>
        private JallaTro.Settings.Settings Settings => IoC.Get<JallaTro.Settings.Settings>();
        bool _loading;

        public List<double> NavigationOverlayAnchors => Settings.NavigationOverlayAnchors ;
        public double NavigationOverlayMinSize => Settings.NavigationOverlayMinSize;
        

        public bool Loading
        {
            get => _loading;
            // Updates both the field and the window's loading state; the getter reads only the
            // field.
            set => Window.IsLoading = _loading = value;
        }

        public string Title
        {
            set => Window.Title = value;
        }

        public NavigationOverlayView(NaPotiViewModel item, ICommand closeCommand, ICommand titleTapCommand)
        {
            InitializeComponent();

            Window.CloseCommand = closeCommand;
            Window.TitleTapCommand = titleTapCommand;

            if (!string.IsNullOrWhiteSpace(item.Route.Title))
            {
                Window.Subtitle = item.Route.Title;
            }

            // Needs at least one waypoint, because Last() throws on an empty sequence.
            Window.Title = item.Route.Waypoints.Last().properties.Title;
            var naPotiView = new NaPotiView();
            Caliburn.Micro.Xamarin.Forms.ViewModelBinder.Bind(item, naPotiView, null);
            Window.Body = naPotiView;
            // Copies only the value at construction; later changes arrive through
            // OnPropertyChanged.
            Window.HeaderPadding = HeaderPadding;
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (nameof(HeaderPadding).Equals(propertyName))
            {
                Window.HeaderPadding = HeaderPadding;
            }
        }
    }

}
