/*
 * Tags an enum field with the glyph string that DtLabel copies into Text; only one is allowed per
 * field, and it is set only through the constructor.
 */
using System;

namespace Lanvatec.AppXam.Controls
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DtUnicodeValueAttribute : Attribute
    {
        public string Text { get; private set; }
        public DtUnicodeValueAttribute(string text)
        {
            Text = text;
        }
    }
}
