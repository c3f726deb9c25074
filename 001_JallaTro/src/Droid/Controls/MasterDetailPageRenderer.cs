/*
 * Android renderer for the master-detail page. It wraps the base attach, detach and dispose calls
 * in exception handlers, so failures are logged rather than passed on. A null reference during
 * detach is logged as a warning; any other exception is logged as an error.
 */
using System;
using Android.Content;
using NLog;

namespace JallaTro.Droid.Controls
{
    /// <summary>
    /// Preserve with AllMembers keeps every member, including all three constructors, from being
    /// removed by the Android linker.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
	public class MasterDetailPageRenderer : Xamarin.Forms.Platform.Android.AppCompat.MasterDetailPageRenderer
	{
		static NLog.Logger logger = LogManager.GetCurrentClassLogger();
		public MasterDetailPageRenderer(Context context) : base(context)
		{
		}

		/// <summary>Constructor.</summary>
		/// <remarks>This constructor is needed for compatibility with VSDesigner and view inflating.</remarks>
		public MasterDetailPageRenderer() : base(Xamarin.Forms.Forms.Context)
		{
		}

		/// <summary>Constructor.</summary>
		/// <remarks>This constructor is needed for compatibility with Java interop and view inflating.</remarks>
		public MasterDetailPageRenderer(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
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
        /// <summary>
        /// An exception from the base dispose is logged as an error and does not reach the code
        /// that triggered the dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }



    }
}
