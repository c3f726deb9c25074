/*
 * Popup page renderer whose attach and detach overrides catch exceptions from the base calls and
 * log them instead of letting them escape. During detach, a null reference is logged as a warning
 * and any other exception as an error.
 */
using System;
using Android.Content;
using NLog;
using Rg.Plugins.Popup.Droid.Renderers;

namespace JallaTro.Droid.Controls
{
    /// <summary>
    /// Preserve with AllMembers keeps all members, including the constructors, from being removed
    /// by the Android linker.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class PopupPageRenderer : Rg.Plugins.Popup.Droid.Renderers.PopupPageRenderer
    {
        static NLog.Logger logger = LogManager.GetCurrentClassLogger();
        public PopupPageRenderer(Context context) : base(context)
        {
        }

        public PopupPageRenderer() : base(Xamarin.Forms.Forms.Context)
        {
        }

        /// <summary>
        /// The Java-interop constructor ignores its handle arguments and builds on the global Forms
        /// context.
        /// </summary>
        public PopupPageRenderer(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(Xamarin.Forms.Forms.Context)
        {
        }

        protected override void OnDetachedFromWindow()
        {
            try
            {
                base.OnDetachedFromWindow();
            }
            catch (NullReferenceException ex)
            {
                logger.Warn(ex);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        protected override void OnAttachedToWindow()
        {
            try
            {
                base.OnAttachedToWindow();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
    }
}
