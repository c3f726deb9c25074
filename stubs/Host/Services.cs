// Stand-ins for the platform services that Droid/Application.Configure registers on the phone
// (toast, culture, safe area and keyboard, context menus): each reports what it was asked to do.
using System;
using System.Collections.Generic;
using System.Globalization;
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
        public void HideKeyboard() { }
    }

    public class HostContextManager : IContextManager
    {
        public void CloseLastContextMenu() { }
    }
}
