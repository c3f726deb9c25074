// Stand-in for the phone's touch screen and keyboard: acts on the element a command names the way
// the platform renderers would (clicks, gesture taps, list rows, switches, text input, back).
using System;
using System.Linq;
using Xamarin.Forms;

namespace JallaTro.Host
{
    public static class Touch
    {
        /// <summary>The line whose text is the given text, or else the first that contains it.</summary>
        public static ScreenLine Find(Screen screen, string text)
        {
            var lines = screen.Lines.Skip(screen.Top).ToList();
            return lines.LastOrDefault(l => string.Equals(Strip(l.Text), text, StringComparison.OrdinalIgnoreCase))
                ?? lines.LastOrDefault(l => l.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        static string Strip(string text) => text.Trim('[', ']', '<', '>', '(', ')', '*', ' ');

        public static string Tap(ScreenLine line)
        {
            if (line.Cell is SwitchCell switchCell) { switchCell.On = !switchCell.On; return "switched " + (switchCell.On ? "on" : "off"); }
            if (line.Item is Xamarin.Forms.Internals.AlertArguments) return HostAlerts.Answer(line.Index == 1);
            if (line.Item is Xamarin.Forms.Internals.ActionSheetArguments) return HostAlerts.Choose(line.Text.Trim('[', ']'));
            for (Element element = line.Element; element != null; element = element.Parent)
            {
                switch (element)
                {
                    case Button button: button.SendClicked(); return "clicked " + button.Text;
                    case ImageButton imageButton: imageButton.SendClicked(); return "clicked image";
                    case Switch sw: sw.IsToggled = !sw.IsToggled; return "switched " + (sw.IsToggled ? "on" : "off");
                    case CheckBox check: check.IsChecked = !check.IsChecked; return "checked " + check.IsChecked;
                    case ToolbarItem item: ((IMenuItemController)item).Activate(); return "toolbar " + item.Text;
                    case Page tab when tab.Parent is TabbedPage tabs: tabs.CurrentPage = tab; return "tab " + tab.Title;
                    case SwipeItemView swipeItem: Screen.OpenSwipes.RemoveWhere(s => s.RightItems.Contains(swipeItem)); swipeItem.OnInvoked(); return "swipe action";
                }
                if (element is View view)
                {
                    var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(g => g.NumberOfTapsRequired <= 1);
                    if (tap != null) { tap.SendTapped(view); return "tapped"; }
                }
                if (element is ListView list && line.List == list && line.Item != null)
                {
                    list.SelectedItem = line.Item;
                    list.NotifyRowTapped(line.Index, line.Cell);
                    return "row " + line.Index;
                }
                if (element is SelectableItemsView items && line.Item != null && items.SelectionMode != SelectionMode.None)
                {
                    items.SelectedItem = line.Item;
                    return "selected " + line.Index;
                }
            }
            return "nothing to tap";
        }

        /// <summary>A long press: the row's first context action, as the phone's context menu offers it.</summary>
        public static string LongTap(ScreenLine line)
        {
            var action = line.Cell?.ContextActions.FirstOrDefault();
            if (action == null)
            {
                // A row in a SwipeView has no context menu: the press swipes it open (or shut) to uncover its swipe actions.
                var swipe = Ancestor<SwipeView>(line.Element);
                if (swipe == null) return "no context action";
                if (!Screen.OpenSwipes.Remove(swipe)) Screen.OpenSwipes.Add(swipe);
                return "swiped";
            }
            ((IMenuItemController)action).Activate();
            return "context " + action.Text;
        }

        static T Ancestor<T>(Element element) where T : Element
        {
            while (element != null && !(element is T)) element = element.Parent;
            return element as T;
        }

        public static string Type(ScreenLine line, string text)
        {
            for (Element element = line.Element; element != null; element = element.Parent)
            {
                switch (element)
                {
                    case Entry entry: entry.SetValue(VisualElement.IsFocusedPropertyKey, true); entry.Text = text; entry.SendCompleted(); return "typed"; // focused as on the phone, so Focused fires
                    case SearchBar search: search.Text = text; return "typed";
                    case Editor editor: editor.Text = text; return "typed";
                    case Slider slider: slider.Value = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture); return "slid";
                    case Picker picker: picker.SelectedIndex = picker.Items.IndexOf(text); return picker.SelectedIndex < 0 ? "no such choice" : "picked";
                }
            }
            return "no field";
        }

        /// <summary>The hardware back button: a shown alert or sheet first, else the app's main page (its shell steps through popups).</summary>
        public static string Back()
        {
            if (HostAlerts.Pending != null) return HostAlerts.Answer(false);
            if (HostAlerts.PendingSheet != null) return HostAlerts.Choose(HostAlerts.PendingSheet.Cancel);
            return Application.Current.MainPage.SendBackButtonPressed() ? "back" : "back would close the app";
        }
    }
}
