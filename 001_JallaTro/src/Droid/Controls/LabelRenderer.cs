using System;
using Android.Content;
using NLog;

namespace JallaTro.Droid.Controls
{
    /// <summary>
    /// Preserve keeps the interop and designer constructors below from being linked away; this
    /// renderer otherwise adds no behaviour.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class LabelRenderer : Xamarin.Forms.Platform.Android.LabelRenderer
    {
		public LabelRenderer(Context context) : base(context)
		{
		}

		/// <summary>Constructor.</summary>
		/// <remarks>This constructor is needed for compatibility with VSDesigner and view inflating.</remarks>
		public LabelRenderer() : base(Xamarin.Forms.Forms.Context)
		{
		}

		/// <summary>Constructor.</summary>
		/// <remarks>This constructor is needed for compatibility with Java interop and view inflating.</remarks>
		public LabelRenderer(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
		{
		}

	}
}
