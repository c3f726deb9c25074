/*
 * Each member carries, through its attribute, the Unicode string it stands for.
 */
namespace Lanvatec.AppXam.Controls
{
    public enum MaterialLabelNames
    {
        [MaterialUnicodeValue("")]
        mat_default,

        [MaterialUnicodeValue("\ue5cd")]
        mat_close,

        [MaterialUnicodeValue("\ue5d2")]
        mat_menu,

        [MaterialUnicodeValue("\ue5c4")]
        mat_back,

        [MaterialUnicodeValue("\ue5c8")]
        mat_forward,

        [MaterialUnicodeValue("\ue5d3")]
        activity_horizontal,

        [MaterialUnicodeValue("\ue5cb")]
        chevron_left,

        /// <summary>
        /// Close carries the same string as mat_close but is a separate member with its own value.
        /// </summary>
        [MaterialUnicodeValue("\ue5cd")]
        Close,
    }
}
