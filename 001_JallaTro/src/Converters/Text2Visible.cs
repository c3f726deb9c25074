namespace JallaTro.Converters
{
    /// <summary>
    /// The dashboard's name for EmptyStringToVisibilityConverter.
    /// </summary>
    public class Text2Visible : EmptyStringToVisibilityConverter
    {
    }
}
