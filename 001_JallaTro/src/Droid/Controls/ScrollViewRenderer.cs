using System;
using Android.Content;
using AndroidX.Core.View;
using NLog;

namespace JallaTro.Droid.Controls
{
	/// <summary>
	/// Preserve keeps all members, including the constructors below, from being removed by the
	/// linker.
	/// </summary>
	[Android.Runtime.Preserve(AllMembers = true)]
	public class ScrollViewRenderer : Xamarin.Forms.Platform.Android.ScrollViewRenderer
	{
		static NLog.Logger logger = LogManager.GetCurrentClassLogger();
		public ScrollViewRenderer(Context context) : base(context)
		{
		}

		/// <summary>Constructor.</summary>
		/// <remarks>This constructor is needed for compatibility with VSDesigner and view inflating.</remarks>
		public ScrollViewRenderer() : base(Xamarin.Forms.Forms.Context)
		{
		}

		/// <summary>Constructor.</summary>
		/// <remarks>This constructor is needed for compatibility with Java interop and view inflating.</remarks>
		public ScrollViewRenderer(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
		{
		}

		/// <summary>
		/// Exceptions from the base detach are logged and swallowed, so a failing teardown never
		/// brings the app down; null references are logged only as warnings.
		/// </summary>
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

		/// <summary>
		/// Attach failures are logged and swallowed in the same way.
		/// </summary>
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
