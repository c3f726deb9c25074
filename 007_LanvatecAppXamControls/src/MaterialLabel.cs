/*
 * Supplies the enum-to-attribute lookup that all three icon labels share, plus a label that shows
 * a glyph from the "Material" font. Setting MaterialIcon reads that member's
 * MaterialUnicodeValueAttribute and copies its string into Text.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    public static class MaterialLabelHelper
    {
        public const string FontFamily = "Material";

        /// <summary>
        /// Turns the enum value into its member name, finds the field of that name declared on the
        /// enum type, and returns that field's TAttribute, or null when the field carries none.
        /// </summary>
        public static TAttribute GetAttribute<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            var type = value.GetType();
            return type.GetTypeInfo().GetDeclaredField(Enum.GetName(type, value)).GetCustomAttribute<TAttribute>();
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class MaterialUnicodeValueAttribute : Attribute
    {
        public string Text { get; private set; }
        public MaterialUnicodeValueAttribute(string text)
        {
            Text = text;
        }
    }

    public class MaterialLabel : Label
    {
        public MaterialLabelNames MaterialIcon
        {
            get => (MaterialLabelNames)GetValue(MaterialIconProperty);
            set => SetValue(MaterialIconProperty, value);
        }

        public MaterialLabel()
        {
            FontFamily = "Material";
        }
                
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // As with the other labels, Text is set only when MaterialIcon actually changes, so
            // the mat_default value by itself leaves Text as it is.
            if (propertyName == MaterialIconProperty.PropertyName)
            {
                Text = MaterialIcon.GetAttribute<MaterialUnicodeValueAttribute>().Text;
            }
        }

        public static readonly BindableProperty MaterialIconProperty =
            BindableProperty.Create(nameof(MaterialIcon), typeof(MaterialLabelNames), typeof(MaterialLabel), MaterialLabelNames.mat_default);
    }
}
