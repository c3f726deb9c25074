/*
 * Turns a small subset of HTML into a `FormattedString` by scanning tags and text runs with one
 * regex. Bold and italic tags adjust nesting counters applied to each text span; block tags and
 * list items insert line breaks only mid-line; other tags are dropped. Text is entity-decoded and
 * whitespace-collapsed.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace JallaTro.Converters
{
    /// <summary>
    /// Simple HTML (bold, italic, paragraphs, line breaks, lists) to a FormattedString.
    /// </summary>
    public class Html2FormattedString : IValueConverter
    {
        /// <summary>
        /// Matches a tag (group 1 is "/" for closing, group 2 the name), a run of text, or a lone
        /// "&lt;" kept as text.
        /// </summary>
        private static readonly Regex Tokens = new Regex(@"<(/?)([a-zA-Z0-9]+)[^>]*?(/?)>|[^<]+|<", RegexOptions.Compiled);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var html = value as string;
            if (html == null)
                return null;

            var result = new FormattedString();
            // Counters rather than flags so nested tags work; a stray closing tag never drives
            // them below zero.
            int bold = 0, italic = 0;
            // True when the last span ended a line, or nothing has been added yet.
            bool lineStart = true;

            void Add(string text)
            {
                if (text.Length == 0)
                    return;
                var attributes = (bold > 0 ? FontAttributes.Bold : FontAttributes.None) | (italic > 0 ? FontAttributes.Italic : FontAttributes.None);
                var span = new Span { Text = text };
                if (attributes != FontAttributes.None)
                    span.FontAttributes = attributes;
                result.Spans.Add(span);
                lineStart = text.EndsWith("\n");
            }

            void NewLine()
            {
                // Adds a break only mid-line and not before any text, so block tags don't stack
                // blank lines.
                if (!lineStart && result.Spans.Count > 0)
                    Add("\n");
            }

            foreach (Match token in Tokens.Matches(html))
            {
                var tag = token.Groups[2].Value.ToLowerInvariant();
                // Text runs and a lone "<" have no tag name.
                if (tag.Length == 0)
                {
                    // After decoding, runs of whitespace become one space, and leading space is
                    // dropped at a line start.
                    var text = Regex.Replace(WebUtility.HtmlDecode(token.Value), @"\s+", " ");
                    Add(lineStart ? text.TrimStart() : text);
                    continue;
                }
                bool closing = token.Groups[1].Value == "/";
                switch (tag)
                {
                    case "b":
                    case "strong":
                        bold += closing ? (bold > 0 ? -1 : 0) : 1;
                        break;
                    case "i":
                    case "em":
                        italic += closing ? (italic > 0 ? -1 : 0) : 1;
                        break;
                    case "br":
                        Add("\n");
                        break;
                    case "li":
                        NewLine();
                        // Both `<li>` and `</li>` end the line; only the opening one adds the
                        // bullet.
                        if (!closing)
                            Add("• ");
                        break;
                    case "p":
                    case "div":
                    case "ul":
                    case "ol":
                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                        NewLine();
                        break;
                }
            }

            // Removes a single trailing break; e.g. "<p>a</p><p>b</p>" yields "a", "\n", "b", "\n"
            // and becomes "a\nb".
            if (result.Spans.Count > 0 && result.Spans[result.Spans.Count - 1].Text == "\n")
                result.Spans.RemoveAt(result.Spans.Count - 1);
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
