/*
 * Maps FaLabelNames members to glyph strings in the "FA" font, either as a whole FaLabel or as a
 * Span for mixing icons into formatted text. Both paths read the member's FaUnicodeValueAttribute
 * through the GetAttribute extension.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    public static class FaLabelHelper
    {
        public const string FontFamily = "FA";

        public static Span GetFaSpan(FaLabelNames faIcon)
        {
            var span = new Span();
            // Any failure in the lookup, such as a member without the attribute, is swallowed, so
            // the caller still gets a span with the font set but no Text.
            try
            {
                span.FontFamily = FontFamily;
                span.Text = faIcon.GetAttribute<FaUnicodeValueAttribute>().Text;
            }
            catch (Exception)
            {
            }
            return span;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class FaUnicodeValueAttribute : Attribute
    {
        public string Text { get; private set; }
        public FaUnicodeValueAttribute(string text)
        {
            Text = text;
        }
    }

    public class FaLabel : Label
    {
        public FaLabelNames FaIcon
        {
            get => (FaLabelNames)GetValue(FaIconProperty);
            set => SetValue(FaIconProperty, value);
        }
                
        public FaLabel()
        {
            FontFamily = "FA";
        }
                
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Runs only when FaIcon actually changes, so the fa_default starting value sets no
            // Text. Unlike GetFaSpan, this throws for a member that lacks the attribute.
            if (propertyName == FaIconProperty.PropertyName)
            {
                Text = FaIcon.GetAttribute<FaUnicodeValueAttribute>().Text;
            }
        }

        public static readonly BindableProperty FaIconProperty =
            BindableProperty.Create(nameof(FaIcon), typeof(FaLabelNames), typeof(FaLabel), FaLabelNames.fa_default);
    }
}
