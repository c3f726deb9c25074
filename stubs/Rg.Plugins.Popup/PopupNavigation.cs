// Stand-in for Rg.Plugins.Popup PopupNavigation: a stack of popup pages kept on the UI thread, running their
// animations and appearing/disappearing calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate);

        Task PopAsync(bool animate);

        Task PopAllAsync(bool animate);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Contracts;

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (stack)
                    return stack.ToList();
            }
        }

        /// <summary>
        /// Pushing a page that is already in the stack adds it a second time in this stub, while
        /// Rg.Plugins.Popup throws InvalidOperationException for a page that has been pushed
        /// already.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate) => Device.InvokeOnMainThreadAsync(async () =>
        {
            page.Parent = Application.Current?.MainPage;
            var content = page.Content;
            if (animate)
                page.Animation?.Preparing(content, page);
            lock (stack)
                stack.Add(page);
            page.SendAppearing();
            if (animate && page.Animation != null)
                await page.Animation.Appearing(content, page);
        });

        public Task PopAsync(bool animate)
        {
            var top = PopupStack.LastOrDefault();
            if (top == null)
                throw new InvalidOperationException("No page in the popup stack.");
            return RemovePageAsync(top, animate);
        }

        public async Task PopAllAsync(bool animate)
        {
            foreach (var page in PopupStack.Reverse())
                await RemovePageAsync(page, animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true) => Device.InvokeOnMainThreadAsync(async () =>
        {
            if (!PopupStack.Contains(page))
                throw new InvalidOperationException("The page is not in the popup stack.");
            var content = page.Content;
            if (animate && page.Animation != null)
                await page.Animation.Disappearing(content, page);
            page.SendDisappearing();
            lock (stack)
                stack.Remove(page);
            if (animate)
                page.Animation?.Disposing(content, page);
            page.Parent = null;
        });
    }
}
