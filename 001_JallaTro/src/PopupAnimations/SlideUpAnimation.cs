/*
 * Popup animation that adds a vertical slide on top of the base background fade. Preparing hides
 * the page and records the content's resting TranslationY. Appearing moves the content to the top
 * offset and animates it back, then shows the page. Disappearing animates it out to that offset.
 * Disposing restores the recorded position. _defaultTranslationY is shared across these calls, so
 * they rely on running in that order.
 */
using Rg.Plugins.Popup.Animations.Base;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JallaTro.PopupAnimations
{
    public class SlideUpAnimation : FadeBackgroundAnimation
    {
        public SlideUpAnimation() : base()
        {
            // Both directions last 300 ms. Entry eases out, decelerating into place, and exit
            // eases in, accelerating away.
            DurationIn = DurationOut = 300;
            EasingIn = Easing.CubicOut;
            EasingOut = Easing.CubicIn;
        }

        private double _defaultTranslationY;

        public override void Preparing(View content, PopupPage page)
        {
            base.Preparing(content, page);

            // The page stays hidden until Appearing has moved the content to its start offset, so
            // the content never flashes at its resting spot.
            page.IsVisible = false;

            if (content is null)
            {
                return;
            }

            // Remembers the resting position that Appearing animates back to.
            _defaultTranslationY = content.TranslationY;
        }

        public override void Disposing(View content, PopupPage page)
        {
            base.Disposing(content, page);

            // Visibility and position are restored so that a reused page starts from its normal
            // state.
            page.IsVisible = true;

            if (content is null)
            {
                return;
            }

            content.TranslationY = _defaultTranslationY;
        }

        public async override Task Appearing(View content, PopupPage page)
        {
            // The base fade and the slide run at the same time and the method finishes when both
            // do.
            List<Task> animations = new List<Task>
            {
                base.Appearing(content, page)
            };

            if (content is not null)
            {
                int topOffset = GetTopOffset(content, page);

                // The content jumps to the offset before the page is shown, and the translation
                // then runs from there back to the recorded Y.
                content.TranslationY = topOffset;
                animations.Add(content.TranslateTo(content.TranslationX, _defaultTranslationY, DurationIn, EasingIn));
            }

            page.IsVisible = true;

            await Task.WhenAll(animations);
        }

        public async override Task Disappearing(View content, PopupPage page)
        {
            List<Task> animations = new List<Task>
            {
                base.Disappearing(content, page)
            };

            if(content is not null)
            {
                // Records the current position again so that Disposing restores where the content
                // sat when closing, even if it moved after Preparing.
                _defaultTranslationY = content.TranslationY;

                int topOffset = GetTopOffset(content, page);

                animations.Add(content.TranslateTo(content.TranslationX, topOffset, DurationOut, EasingOut));
            }

            await Task.WhenAll(animations);
        }
    }
}
