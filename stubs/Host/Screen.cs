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
        /// <summary>The first line of the top popup: a popup covers the page under it, so touches reach it and what is above it only.</summary>
        public int Top { get; private set; }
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
                if (page is Rg.Plugins.Popup.Pages.PopupPage) screen.Top = screen.Lines.Count;
                if (page is TabbedPage tabs)
                {
                    foreach (var child in tabs.Children)
                        screen.Add(0, (child == tabs.CurrentPage ? "[tab* " : "[tab ") + child.Title + "]", child);
                    continue;
                }
                // Only order and nesting are drawn, at two spaces of indent per level; the
                // positions, sizes and colours that the phone would lay out play no part.
                screen.Add(0, $"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title)} ==", page);
                foreach (var item in page.ToolbarItems) screen.Add(1, $"[toolbar {item.Text}]", item);
                if (page is ContentPage content && content.Content != null) screen.Walk(content.Content, 1);
            }
            var alert = HostAlerts.Pending;
            if (alert != null)
            {
                screen.Add(0, $"== Alert: {alert.Title} ==", null);
                screen.Add(1, alert.Message, null);
                screen.Add(1, $"[{alert.Accept}]", null, item: alert, index: 1);
                screen.Add(1, $"[{alert.Cancel}]", null, item: alert, index: 0);
            }
            var sheet = HostAlerts.PendingSheet;
            if (sheet != null)
            {
                screen.Add(0, $"== Sheet: {sheet.Title} ==", null);
                foreach (var choice in sheet.Buttons.Append(sheet.Cancel)) screen.Add(1, $"[{choice}]", null, item: sheet);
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
            // An element with Opacity 0 is left out here with its children, though on the phone
            // such a view still takes up its space in the layout.
            if (element is VisualElement visual && (!visual.IsVisible || visual.Opacity == 0 || SlidOff(visual))) return; // faded out or slid off: not seen
            var text = Describe(element);
            if (text != null) Add(depth, text, element, list, item, index, cell);
            if (element is ListView listView)
            {
                var i = 0;
                // Every item is drawn, however long the list: nothing scrolls off the screen as on
                // the phone, and row heights and cell layout play no part.
                foreach (var entry in Items(listView.ItemsSource, listView.IsGroupingEnabled))
                {
                    if (entry.group) { Add(depth + 1, "-- " + GroupTitle(entry.item, listView), listView); continue; }
                    var made = Make(listView.ItemTemplate, entry.item, listView);
                    var rowCell = made as Cell;
                    var view = made is ViewCell viewCell ? viewCell.View : made as View;
                    if (made is TextCell textCell) Add(depth + 1, "* " + textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " / " + textCell.Detail), listView, listView, entry.item, i, rowCell);
                    else if (made is SwitchCell switchCell) Add(depth + 1, $"* {switchCell.Text} ({(switchCell.On ? "on" : "off")})", listView, listView, entry.item, i, rowCell);
                    else if (view != null) { Add(depth + 1, "*", listView, listView, entry.item, i, rowCell); Walk(view, depth + 2, listView, entry.item, i, rowCell); }
                    i++;
                }
                return;
            }
            if (element is CarouselView swiped && !_carousels.TryGetValue(swiped, out _))
            {
                // The carousel renderer's part: a scroll moves Position, and Position moves CurrentItem.
                _carousels.Add(swiped, null);
                swiped.ScrollToRequested += (s, e) => { if (e.Index >= 0 && e.Index < (swiped.ItemsSource?.Cast<object>().Count() ?? 0)) swiped.Position = e.Index; };
                swiped.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(CarouselView.Position)) swiped.CurrentItem = swiped.ItemsSource?.Cast<object>().ElementAtOrDefault(swiped.Position); };
            }
            if (element is ItemsView itemsView && !(element is CarouselView carousel && carousel.Position < 0))
            {
                var i = 0;
                var source = itemsView.ItemsSource;
                // A carousel shows only the item at Position here, without the neighbouring items
                // a peek area shows on the phone; Position 0 with five items draws the first only,
                // and a Position past the end draws no item.
                if (element is CarouselView c && source != null) source = source.Cast<object>().Skip(c.Position).Take(1).ToList();
                foreach (var entry in Items(source, (itemsView as GroupableItemsView)?.IsGrouped == true))
                {
                    if (entry.group) { Add(depth + 1, "-- " + Header((itemsView as GroupableItemsView)?.GroupHeaderTemplate, entry.item, itemsView), itemsView); continue; }
                    if (Make(itemsView.ItemTemplate, entry.item, itemsView) is View view) { Add(depth + 1, "*", view, null, entry.item, i); Walk(view, depth + 2, null, entry.item, i); }
                    else Add(depth + 1, "* " + entry.item, itemsView, null, entry.item, i);
                    i++;
                }
                // The EmptyView is walked only when ItemsSource is null, so an empty collection
                // draws neither rows nor the EmptyView, while Xamarin.Forms also shows the
                // EmptyView for a source with no items.
                if (source == null && itemsView.EmptyView is View empty) Walk(empty, depth + 1);
                return;
            }
            var children = ((IElementController)element).LogicalChildren.Where(c => (!(c is VisualElement v) || v.IsVisible) && !(c is Image { Source: null })).ToList();
            if (element is Layout && children.Count > 1 && children.All(c => Describe(c) != null && !((IElementController)c).LogicalChildren.Any() && !(c is Label l && l.GestureRecognizers.Any())))
            {
                // A row of a label and one control reads as one line, and a tap on it reaches the control
                // (unless a label takes taps itself), or else the image that takes taps.
                var controls = children.Where(c => !(c is Label) && !(c is Image)).ToList();
                if (controls.Count <= 1)
                {
                    Add(depth + 1, string.Join(" ", children.Select(Describe)), controls.FirstOrDefault() ?? children.FirstOrDefault(c => c is View v && v.GestureRecognizers.Any()) ?? children[0], list, item, index, cell);
                    return;
                }
            }
            foreach (var child in children)
                Walk(child, depth + 1, list, item, index, cell);
            // A row swiped open shows its swipe actions after its content.
            if (element is SwipeView swipe && OpenSwipes.Contains(swipe))
                foreach (var action in swipe.RightItems.OfType<View>()) Walk(action, depth + 1, list, item, index, cell);
        }

        /// <summary>A bottom sheet moved down by its whole height sits below the screen.</summary>
        static bool SlidOff(VisualElement v) => v is View view && view.VerticalOptions.Alignment == LayoutAlignment.End && v.HeightRequest > 0 && v.TranslationY >= v.HeightRequest;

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

        /// <summary>A group's header as its template draws it, in one line.</summary>
        static string Header(DataTemplate template, object group, Element parent)
        {
            if (template == null || !(Make(template, group, parent) is View view)) return group.ToString();
            var texts = new List<string>();
            Collect(view, texts);
            return string.Join(" ", texts);
        }

        static void Collect(Element element, List<string> texts)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            var text = Describe(element);
            if (text != null) texts.Add(text);
            foreach (var child in ((IElementController)element).LogicalChildren) Collect(child, texts);
        }

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<CarouselView, object> _carousels = new System.Runtime.CompilerServices.ConditionalWeakTable<CarouselView, object>();
        /// <summary>Swipe rows held open by a long press (see Touch.LongTap).</summary>
        public static readonly HashSet<SwipeView> OpenSwipes = new HashSet<SwipeView>();
        /// <summary>
        /// Entries are never removed here, so a view made for an item keeps its state for the whole
        /// run, whereas a platform renderer may recycle cells as rows leave the screen.
        /// </summary>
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
                case ImageButton imageButton when imageButton.Source is FileImageSource file: return $"[img {file.File}]";
                case Image image when image.Source is UriImageSource uri: return $"[img {uri.Uri}]";
                case WebView web when web.Source is UrlWebViewSource url: return $"[web {url.Url}]";
                default: return null;
            }
        }
    }
}
