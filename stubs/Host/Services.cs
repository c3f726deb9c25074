// Stand-ins for the platform services that Droid/Application.Configure registers on the phone
// (toast, culture, safe area and keyboard, context menus): each reports what it was asked to do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using JallaTro.Abstract;
using JallaTro.Localization.Interfaces;
using Lanvatec.AppXam.Controls.Interface;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.Host
{
    public class HostNotificationManager : INotificationManager
    {
        public static readonly List<string> Shown = new List<string>();

        public void ShowNotification(string title, string content, string color = "")
        {
            lock (Shown) Shown.Add(content);
            Console.WriteLine("toast: " + content);
        }
    }

    /// <summary>The platform's alert dialog: Page.DisplayAlert sends "Xamarin.SendAlert"; each is recorded and printed, a plain message answered at once.</summary>
    public static class HostAlerts
    {
        public static readonly List<string> Shown = new List<string>();

        /// <summary>A question (an alert with an accept button) stays on screen until one of its buttons is tapped (Touch.Tap) or back cancels it.</summary>
        public static Xamarin.Forms.Internals.AlertArguments Pending;

        public static void Subscribe() => MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(typeof(HostAlerts), "Xamarin.SendAlert", (page, alert) =>
        {
            lock (Shown) Shown.Add(alert.Title + ": " + alert.Message);
            Console.WriteLine($"alert: {alert.Title}: {alert.Message} [{alert.Cancel}]");
            if (alert.Accept != null) Pending = alert;
            else alert.SetResult(false);
        });

        /// <summary>An action sheet (Page.DisplayActionSheet) stays on screen until a choice is tapped or back cancels it.</summary>
        public static Xamarin.Forms.Internals.ActionSheetArguments PendingSheet;

        public static void SubscribeSheets() => MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.ActionSheetArguments>(typeof(HostAlerts), "Xamarin.ShowActionSheet", (page, sheet) =>
        {
            Console.WriteLine($"sheet: {sheet.Title}: {string.Join(", ", sheet.Buttons)}");
            PendingSheet = sheet;
        });

        public static string Choose(string choice)
        {
            var sheet = PendingSheet;
            PendingSheet = null;
            sheet?.SetResult(choice);
            return "chose " + choice;
        }

        public static string Answer(bool accept)
        {
            var alert = Pending;
            Pending = null;
            alert?.SetResult(accept);
            return "answered " + (accept ? alert?.Accept : alert?.Cancel);
        }
    }

    public class HostLocalizationManager : ILocalizationManager
    {
        public void SetUICultureInfo(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
        }

        public CultureInfo GetLocalCultureInfo() => new CultureInfo(Environment.GetEnvironmentVariable("JALLATRO_LOCALE") ?? "sl-SI");
    }

    public class HostUIElementHelper : IPlatformUIElementHelper
    {
        public Thickness GetSafeArea() => new Thickness(0);
        public (double X, double Y) GetAbsolutePosition(View el) => (el.X, el.Y);
        /// <summary>As on the phone, hiding the keyboard clears the focus of the focused field.</summary>
        public void HideKeyboard()
        {
            foreach (var field in Screen.Draw().Lines.Select(l => l.Element).OfType<VisualElement>().Where(v => v.IsFocused).ToList())
                field.SetValue(VisualElement.IsFocusedPropertyKey, false);
        }
    }

    public class HostContextManager : IContextManager
    {
        public void CloseLastContextMenu() { }
    }
}
