// Stand-in for Rg.Plugins.Popup animations: the animation contract and the background-fading base.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Interfaces.Animations
{
    public interface IPopupAnimation
    {
        void Preparing(View content, PopupPage page);

        void Disposing(View content, PopupPage page);

        Task Appearing(View content, PopupPage page);

        Task Disappearing(View content, PopupPage page);
    }
}

namespace Rg.Plugins.Popup.Animations.Base
{
    /// <summary>Fades the page's background colour in on appearing and out on disappearing.</summary>
    public abstract class FadeBackgroundAnimation : IPopupAnimation
    {
        Color backgroundColor;

        public uint DurationIn { get; set; } = 200;

        public uint DurationOut { get; set; } = 200;

        public Easing EasingIn { get; set; } = Easing.Linear;

        public Easing EasingOut { get; set; } = Easing.Linear;

        public virtual void Preparing(View content, PopupPage page)
        {
            backgroundColor = page.BackgroundColor;
            page.BackgroundColor = backgroundColor.MultiplyAlpha(0);
        }

        public virtual void Disposing(View content, PopupPage page)
        {
            page.BackgroundColor = backgroundColor;
        }

        public virtual Task Appearing(View content, PopupPage page) => Fade(page, 0, 1, DurationIn, EasingIn);

        public virtual Task Disappearing(View content, PopupPage page)
        {
            backgroundColor = page.BackgroundColor;
            return Fade(page, 1, 0, DurationOut, EasingOut);
        }

        /// <summary>How far below its place the content starts when it slides in.</summary>
        protected virtual int GetTopOffset(View content, Page page) => (int)(content.Height + page.Height) / 2;

        Task Fade(PopupPage page, double from, double to, uint length, Easing easing)
        {
            if (backgroundColor == Color.Default)
                return Task.CompletedTask;
            var done = new TaskCompletionSource<bool>();
            var color = backgroundColor;
            page.Animate("popupBackgroundFade", v => page.BackgroundColor = color.MultiplyAlpha(v), from, to, 16, length, easing, (v, cancelled) => done.TrySetResult(cancelled));
            return done.Task;
        }
    }
}
