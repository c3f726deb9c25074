// Stand-in for Xamarin.CommunityToolkit SemanticEffect: the accessibility description attached to an element.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]

namespace Xamarin.CommunityToolkit.Effects
{
    /// <summary>
    /// Description is only stored here; the toolkit also attaches an effect that passes it to
    /// platform accessibility.
    /// </summary>
    public static class SemanticEffect
    {
        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.CreateAttached("Description", typeof(string), typeof(SemanticEffect), null);

        public static string GetDescription(BindableObject view) => (string)view.GetValue(DescriptionProperty);
    }
}
