// Stand-in for Xamarin.Essentials Browser, Launcher and PhoneDialer: each records what it was asked to open.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static List<Uri> Opened { get; } = new List<Uri>();

        public static Task OpenAsync(Uri uri)
        {
            lock (Opened)
                Opened.Add(uri);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static List<Uri> Opened { get; } = new List<Uri>();

        public static Task OpenAsync(Uri uri)
        {
            lock (Opened)
                Opened.Add(uri);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static List<string> Dialed { get; } = new List<string>();

        /// <summary>
        /// Nothing is dialled here; Xamarin.Essentials opens the device's dialer with the number.
        /// </summary>
        public static void Open(string number)
        {
            lock (Dialed)
                Dialed.Add(number);
        }
    }
}
