// Stand-in for the phone's screen: draws the current page and the popups above it as text, one
// line per visible element, and finds the element a typed command names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace JallaTro.Host
{
    public class ScreenLine
    {
        public string Text;
        public Element Element;
        public ListView List;
        public object Item;
        public int Index;
        public Cell Cell;
    }

    public class Screen
    {
        public List<ScreenLine> Lines { get; } = new List<ScreenLine>();
        readonly StringBuilder _out = new StringBuilder();

        public static IEnumerable<Page> Pages()
        {
            var page = Application.Current?.MainPage;
            while (page != null)
            {
                yield return page;
                var modal = page.Navigation?.ModalStack?.LastOrDefault();
                if (page is NavigationPage nav) page = nav.CurrentPage;
                else if (page is TabbedPage tabs) page = tabs.CurrentPage;
                else if (page is FlyoutPage flyout) page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else page = null;
                if (page == null && modal != null && !(modal is NavigationPage)) page = modal;
            }
            foreach (var popup in Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack) yield return popup;
        }

        public override string ToString() => _out.ToString();

        public static Screen Draw()
        {
            var screen = new Screen();
            foreach (var page in Pages())
            {
                if (page is NavigationPage || page is FlyoutPage) continue;
                if (page is TabbedPage tabs)
                {
                    foreach (var child in tabs.Children)
                        screen.Add(0, (child == tabs.CurrentPage ? "[tab* " : "[tab ") + child.Title + "]", child);
                    continue;
                }
                screen.Add(0, $"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title)} ==", page);
                foreach (var item in page.ToolbarItems) screen.Add(1, $"[toolbar {item.Text}]", item);
                if (page is ContentPage content && content.Content != null) screen.Walk(content.Content, 1);
            }
            return screen;
        }

        void Add(int depth, string text, Element element, ListView list = null, object item = null, int index = -1, Cell cell = null)
        {
            if (string.IsNullOrWhiteSpace(text)) return;
            Lines.Add(new ScreenLine { Text = text, Element = element, List = list, Item = item, Index = index, Cell = cell });
            _out.Append(new string(' ', depth * 2)).AppendLine(text);
        }

        void Walk(Element element, int depth, ListView list = null, object item = null, int index = -1, Cell cell = null)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            var text = Describe(element);
            if (text != null) Add(depth, text, element, list, item, index, cell);
            if (element is ListView listView)
            {
                var i = 0;
                foreach (var entry in Items(listView.ItemsSource, listView.IsGroupingEnabled))
                {
                    if (entry.group) { Add(depth + 1, "-- " + GroupTitle(entry.item, listView), listView); continue; }
                    var made = Make(listView.ItemTemplate, entry.item, listView);
                    var rowCell = made as Cell;
                    var view = made is ViewCell viewCell ? viewCell.View : made as View;
                    if (made is TextCell textCell) Add(depth + 1, "* " + textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " / " + textCell.Detail), listView, listView, entry.item, i, rowCell);
                    else if (view != null) { Add(depth + 1, "*", listView, listView, entry.item, i, rowCell); Walk(view, depth + 2, listView, entry.item, i, rowCell); }
                    i++;
                }
                return;
            }
            if (element is ItemsView itemsView && !(element is CarouselView carousel && carousel.Position < 0))
            {
                var i = 0;
                var source = itemsView.ItemsSource;
                if (element is CarouselView c && source != null) source = source.Cast<object>().Skip(c.Position).Take(1).ToList();
                foreach (var entry in Items(source, (itemsView as GroupableItemsView)?.IsGrouped == true))
                {
                    if (entry.group) { Add(depth + 1, "-- " + entry.item, itemsView); continue; }
                    if (Make(itemsView.ItemTemplate, entry.item, itemsView) is View view) { Add(depth + 1, "*", view, null, entry.item, i); Walk(view, depth + 2, null, entry.item, i); }
                    else Add(depth + 1, "* " + entry.item, itemsView, null, entry.item, i);
                    i++;
                }
                if (source == null && itemsView.EmptyView is View empty) Walk(empty, depth + 1);
                return;
            }
            var children = ((IElementController)element).LogicalChildren.Where(c => !(c is VisualElement v) || v.IsVisible).ToList();
            if (element is Layout && children.Count > 1 && children.All(c => Describe(c) != null && !((IElementController)c).LogicalChildren.Any()))
            {
                // A row of a label and one control reads as one line, and a tap on it reaches the control.
                var controls = children.Where(c => !(c is Label) && !(c is Image)).ToList();
                if (controls.Count <= 1)
                {
                    Add(depth + 1, string.Join(" ", children.Select(Describe)), controls.FirstOrDefault() ?? children[0], list, item, index, cell);
                    return;
                }
            }
            foreach (var child in children)
                Walk(child, depth + 1, list, item, index, cell);
        }

        static IEnumerable<(object item, bool group)> Items(IEnumerable source, bool grouped)
        {
            if (source == null) yield break;
            foreach (var item in source.Cast<object>().ToList())
            {
                if (grouped && item is IEnumerable group && !(item is string))
                {
                    yield return (item, true);
                    foreach (var child in group.Cast<object>().ToList()) yield return (child, false);
                }
                else yield return (item, false);
            }
        }

        static string GroupTitle(object group, ListView list)
        {
            if (list.GroupHeaderTemplate != null && Make(list.GroupHeaderTemplate, group, list) is ViewCell cell)
            {
                var texts = new List<string>();
                Collect(cell.View, texts);
                return string.Join(" ", texts);
            }
            return group.GetType().GetProperty("Title")?.GetValue(group)?.ToString() ?? group.ToString();
        }

        static void Collect(Element element, List<string> texts)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            var text = Describe(element);
            if (text != null) texts.Add(text);
            foreach (var child in ((IElementController)element).LogicalChildren) Collect(child, texts);
        }

        static readonly Dictionary<(DataTemplate, object), object> _made = new Dictionary<(DataTemplate, object), object>();

        /// <summary>Builds an item's view from its template once, as a renderer would, and keeps it while the item lives.</summary>
        static object Make(DataTemplate template, object item, Element parent)
        {
            if (template is Xamarin.Forms.DataTemplateSelector selector) template = selector.SelectTemplate(item, parent);
            if (template == null) return null;
            if (_made.TryGetValue((template, item), out var made)) return made;
            made = template.CreateContent();
            if (made is BindableObject bindable) bindable.BindingContext = item;
            if (made is Element element) element.Parent = parent;
            _made[(template, item)] = made;
            return made;
        }

        public static string Describe(Element element)
        {
            switch (element)
            {
                case Button button: return $"[{(string.IsNullOrEmpty(button.Text) ? Xamarin.CommunityToolkit.Effects.SemanticEffect.GetDescription(button) : button.Text)}]";
                case Entry entry: return $"<{entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}>";
                case SearchBar search: return $"<{search.Placeholder}: {search.Text}>";
                case Editor editor: return $"<{editor.Placeholder}: {editor.Text}>";
                case Switch sw: return sw.IsToggled ? "(on)" : "(off)";
                case CheckBox check: return check.IsChecked ? "[x]" : "[ ]";
                case Slider slider: return $"<slider {slider.Value:0.##}>";
                case Picker picker: return $"<picker {picker.SelectedItem ?? picker.Title}>";
                case ActivityIndicator busy: return busy.IsRunning ? "(loading)" : null;
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (string.IsNullOrWhiteSpace(text)) return null;
                    var icon = label.GetType().GetProperty("DtIcon")?.GetValue(label);
                    return icon != null && text.Length <= 2 ? $"({icon})" : text.Trim();
                case Image image when image.Source is FileImageSource file: return $"[img {file.File}]";
                case Image image when image.Source is UriImageSource uri: return $"[img {uri.Uri}]";
                case WebView web when web.Source is UrlWebViewSource url: return $"[web {url.Url}]";
                default: return null;
            }
        }
    }
}
