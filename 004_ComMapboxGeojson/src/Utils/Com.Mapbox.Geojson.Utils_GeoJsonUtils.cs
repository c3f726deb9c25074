/*
 * Gives managed code two Java GeoJSON helper classes. Each is a thin JNI peer with its own
 * _members table that resolves the Java static methods by name and signature. GeoJsonUtils has a
 * public constructor and a Trim call on a double. PolylineUtils can only be constructed internally
 * and offers static encode, decode and simplify calls over point lists. Each call converts its
 * arguments to JNI values, invokes the matching Java static method, and wraps or copies the
 * result; where it created a local reference, it deletes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson.Utils {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson.utils']/class[@name='GeoJsonUtils']"
	[Register ("com/mapbox/geojson/utils/GeoJsonUtils", DoNotGenerateAcw=true)]
	public class GeoJsonUtils : global::Java.Lang.Object {
		/// <summary>
		/// JNI handle of the Java GeoJsonUtils class, taken from the peer table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Peer table that resolves the trim key and the constructor signature for GeoJsonUtils.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "JNI preserves ordering")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "JNI preserves ordering")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Temporary hack.")]
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/utils/GeoJsonUtils", typeof (GeoJsonUtils));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public override JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// Class handle and type that this peer level binds; the base class uses them when choosing
		/// how to dispatch.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object, with ownership decided by transfer.
		/// </summary>
		protected GeoJsonUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register (".ctor", "()V", "")]
		public unsafe GeoJsonUtils () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java object already exists, so no second one is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Uses the runtime type so that a managed subclass gets its own Java class
				// instantiated.
				JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
				// The handle is set first, because FinishCreateInstance runs the Java constructor
				// on it.
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.utils']/class[@name='GeoJsonUtils']/method[@name='trim' and count(parameter)=1 and parameter[1][@type='double']]"
		[Register ("trim", "(D)D", "")]
		public static unsafe double Trim (double value)
		{
			// A double is passed by value in the argument slot, so no local reference is created
			// and nothing needs freeing; that is why there is no try/finally here.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (value);
			// Calls the Java static trim(double) and returns its double result as is.
			var __rm = _members.StaticMethods.InvokeDoubleMethod ("trim.(D)D", __args);
			return __rm;
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson.utils']/class[@name='PolylineUtils']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/utils/PolylineUtils", DoNotGenerateAcw=true)]
	public sealed class PolylineUtils : global::Java.Lang.Object {
		/// <summary>
		/// JNI handle of the Java PolylineUtils class, taken from the peer table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Peer table that resolves the decode, encode and simplify keys for this class.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "JNI preserves ordering")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "JNI preserves ordering")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Temporary hack.")]
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/utils/PolylineUtils", typeof (PolylineUtils));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public override JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// This internal wrapping constructor is the only one, so outside code cannot create a
		/// PolylineUtils and uses it through its static methods.
		/// </summary>
		internal PolylineUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.utils']/class[@name='PolylineUtils']/method[@name='decode' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("decode", "(Ljava/lang/String;I)Ljava/util/List;", "")]
		public static unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> Decode (string encodedPath, int precision)
		{
			// encodedPath becomes a Java string local reference, which is deleted in finally after
			// the call, even if the call throws.
			IntPtr native_encodedPath = JNIEnv.NewString (encodedPath);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_encodedPath);
				__args [1] = new JniArgumentValue (precision);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("decode.(Ljava/lang/String;I)Ljava/util/List;", __args);
				// Wraps the Java List of points that decode returns and takes ownership of its
				// local reference.
				return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_encodedPath);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.utils']/class[@name='PolylineUtils']/method[@name='encode' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Point&gt;'] and parameter[2][@type='int']]"
		[Register ("encode", "(Ljava/util/List;I)Ljava/lang/String;", "")]
		public static unsafe string Encode (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> path, int precision)
		{
			// Converts the managed point list into a Java List local reference, which is released
			// in finally.
			IntPtr native_path = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (path);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_path);
				__args [1] = new JniArgumentValue (precision);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("encode.(Ljava/util/List;I)Ljava/lang/String;", __args);
				// Copies the encoded Java string into a managed string and frees the returned
				// reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_path);
				// Keeps path reachable until the Java call has returned.
				GC.KeepAlive (path);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.utils']/class[@name='PolylineUtils']/method[@name='simplify' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Point&gt;']]"
		[Register ("simplify", "(Ljava/util/List;)Ljava/util/List;", "")]
		public static unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> Simplify (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> points)
		{
			// The simplify overloads differ only in whether they pass tolerance and
			// highestQuality. Each signature key selects the matching Java overload, and whatever
			// Java does when an argument is left out is decided on the Java side.
			IntPtr native_points = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_points);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("simplify.(Ljava/util/List;)Ljava/util/List;", __args);
				// Wraps the simplified Java list as a managed IList that owns the returned
				// reference.
				return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_points);
				GC.KeepAlive (points);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.utils']/class[@name='PolylineUtils']/method[@name='simplify' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Point&gt;'] and parameter[2][@type='boolean']]"
		[Register ("simplify", "(Ljava/util/List;Z)Ljava/util/List;", "")]
		public static unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> Simplify (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> points, bool highestQuality)
		{
			IntPtr native_points = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_points);
				// The bool travels as a JNI boolean, the Z in the signature key.
				__args [1] = new JniArgumentValue (highestQuality);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("simplify.(Ljava/util/List;Z)Ljava/util/List;", __args);
				return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_points);
				GC.KeepAlive (points);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.utils']/class[@name='PolylineUtils']/method[@name='simplify' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Point&gt;'] and parameter[2][@type='double']]"
		[Register ("simplify", "(Ljava/util/List;D)Ljava/util/List;", "")]
		public static unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> Simplify (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> points, double tolerance)
		{
			IntPtr native_points = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_points);
				// tolerance travels as a JNI double, the D in the signature key.
				__args [1] = new JniArgumentValue (tolerance);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("simplify.(Ljava/util/List;D)Ljava/util/List;", __args);
				return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_points);
				GC.KeepAlive (points);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.utils']/class[@name='PolylineUtils']/method[@name='simplify' and count(parameter)=3 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Point&gt;'] and parameter[2][@type='double'] and parameter[3][@type='boolean']]"
		[Register ("simplify", "(Ljava/util/List;DZ)Ljava/util/List;", "")]
		public static unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> Simplify (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> points, double tolerance, bool highestQuality)
		{
			IntPtr native_points = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_points);
				__args [1] = new JniArgumentValue (tolerance);
				__args [2] = new JniArgumentValue (highestQuality);
				// The signature key lists the arguments in the same order as the argument slots
				// above: List, then D, then Z. Swapping two slots would mismatch the JNI types
				// Java expects.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("simplify.(Ljava/util/List;DZ)Ljava/util/List;", __args);
				return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Deletes the converted list reference; the managed points stay reachable through
				// the KeepAlive that follows.
				JNIEnv.DeleteLocalRef (native_points);
				GC.KeepAlive (points);
			}
		}
	}
}
