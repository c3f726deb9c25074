/*
 * Rebuilds two stacks of expandable item views whenever the bound view model reports that its
 * content or routes list changed. When the binding context changes, the view subscribes to the
 * view model's PropertyChanged. Each MyContent or MyRoutes notification clears the matching layout
 * and adds one ItemExpandableView per JSON object, bound to a new view model whose Text is that
 * object's indented JSON.
 */
using System.ComponentModel;
using Caliburn.Micro.Xamarin.Forms;
using JallaTro.ViewModels.Item;
using JallaTro.ViewModels.Other;
using JallaTro.Views.Item;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoView : ContentView
    {
        public UserInfoView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Subscribes only when the new context is a UserInfoViewModel that also implements
            // INotifyPropertyChanged.
            if (BindingContext is UserInfoViewModel vm && vm is INotifyPropertyChanged npc)
                npc.PropertyChanged += OnVmPropertyChanged;
        }

        private void OnVmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindingContext is UserInfoViewModel vm)
            {
                if (e.PropertyName == nameof(UserInfoViewModel.MyContent))
                {
                    // Clearing first keeps repeated notifications from stacking duplicate views.
                    MyContentList.Children.Clear();
                    foreach (JObject content in vm.MyContent)
                    {
                        ItemExpandableView view = new ItemExpandableView();
                        var viewModel = new ItemExpandableViewModel();
                        var properties = content.Value<JObject>("properties");

                        // Objects without a "properties" object keep the default title. Title "A"
                        // with ContentName "B" gives "A (B)".
                        if (properties != null)
                            viewModel.Title = $"{properties.Value<string>("Title")} ({properties.Value<string>("ContentName")})";

                        viewModel.Text = JsonConvert.SerializeObject(content, Newtonsoft.Json.Formatting.Indented);

                        // Caliburn attaches the new view model to its view before the view joins
                        // the layout.
                        ViewModelBinder.Bind(viewModel, view, null);
                        MyContentList.Children.Add(view);
                    }
                }
                else if (e.PropertyName == nameof(UserInfoViewModel.MyRoutes))
                {
                    MyRoutesList.Children.Clear();
                    foreach (JObject content in vm.MyRoutes)
                    {
                        ItemExpandableView view = new ItemExpandableView();
                        var viewModel = new ItemExpandableViewModel();
                        // Route titles come from the top-level "Title", not from a nested
                        // "properties" object.
                        viewModel.Title = content.Value<string>("Title");
                        viewModel.Text = JsonConvert.SerializeObject(content, Newtonsoft.Json.Formatting.Indented);
                        ViewModelBinder.Bind(viewModel, view, null);
                        MyRoutesList.Children.Add(view);
                    }
                }
            }
        }
    }
}
