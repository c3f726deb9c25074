// Value converter: true when the text is not empty; the dashboard's name for EmptyStringToVisibilityConverter.
namespace JallaTro.Converters
{
    public class Text2Visible : EmptyStringToVisibilityConverter
    {
    }
}
