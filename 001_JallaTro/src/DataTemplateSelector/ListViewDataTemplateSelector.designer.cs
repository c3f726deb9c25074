#pragma warning disable 1591

namespace JallaTro.DataTemplateSelector {
    
    
    /// <summary>
    /// ListViewDataTemplateSelector
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("DataTemplateSelector\\ListViewDataTemplateSelector.xaml")]
    public partial class ListViewDataTemplateSelector : global::Xamarin.Forms.DataTemplateSelector {
        
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ListViewDataTemplateSelector));
        }
    }
}
namespace JallaTro.DataTemplateSelector {
    /// <summary>
    /// ListViewDataTemplateSelectorWithContactLabel
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("DataTemplateSelector\\ListViewDataTemplateSelector.xaml")]
    public partial class ListViewDataTemplateSelectorWithContactLabel : global::Xamarin.Forms.DataTemplateSelector {
        
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ListViewDataTemplateSelectorWithContactLabel));
        }
    }
}
namespace JallaTro.DataTemplateSelector {
    /// <summary>
    /// EntryListViewDataTemplateSelector
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("DataTemplateSelector\\ListViewDataTemplateSelector.xaml")]
    public partial class EntryListViewDataTemplateSelector : global::Xamarin.Forms.DataTemplateSelector {
        
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(EntryListViewDataTemplateSelector));
        }
    }
}
namespace JallaTro.DataTemplateSelector {
    /// <summary>
    /// EntryListViewDataTemplateSelectorWithContactLabel
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("DataTemplateSelector\\ListViewDataTemplateSelector.xaml")]
    public partial class EntryListViewDataTemplateSelectorWithContactLabel : global::Xamarin.Forms.DataTemplateSelector {
        
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(EntryListViewDataTemplateSelectorWithContactLabel));
        }
    }
}
