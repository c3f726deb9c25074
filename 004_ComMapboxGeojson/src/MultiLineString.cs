/*
 * Binds the Java geojson MultiLineString class for managed code. Static factories build an
 * instance from JSON text, from one or several LineString objects, or from nested lists of Point,
 * each optionally with a BoundingBox. Each one converts its arguments to JNI references, calls the
 * Java static method and wraps the result. Bbox, Coordinates and Type are abstract, and
 * LineStrings and ToJson are virtual; each of these five has a cached delegate and an n_ callback,
 * so Java calls on an object backed by a managed subclass reach the managed code. Lists cross JNI
 * through JavaList conversions, and the local references the factories create for their arguments
 * are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;
using Com.Mapbox.Geojson;
namespace Com.Mapbox.Geojson {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/MultiLineString", DoNotGenerateAcw=true)]
	public abstract class MultiLineString : global::Java.Lang.Object, global::Com.Mapbox.Geojson.IGeometry, global::Com.Mapbox.Geojson.IGeoJson, global::Java.IO.ISerializable, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// JNI cache for com/mapbox/geojson/MultiLineString, shared by every static and instance
		/// call in this class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/MultiLineString", typeof (MultiLineString));

		/// <summary>
		/// JNI class handle, hiding the base member of the same name.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}
		/// <summary>
		/// Exposes the shared cache to the runtime.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
		/// <summary>
		/// The threshold members mark MultiLineString as the declared type. The virtual calls in
		/// LineStrings and ToJson depend on them when choosing how to dispatch.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer decides whether this
		/// wrapper owns the passed reference.
		/// </summary>
		protected MultiLineString (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/constructor[@name='MultiLineString' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe MultiLineString () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already set when this managed object is being attached to an existing
			// Java object, so no second Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			// StartCreateInstance allocates the Java object for the managed subclass type, which
			// is always a subclass since this class is abstract. SetHandle then binds it to this
			// peer, and FinishCreateInstance runs the Java no-argument constructor, in that order.
			var __h = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__h.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Delegate for Java's bbox() callback, built once on demand.
		/// </summary>
		static Delegate cb_bbox;
#pragma warning disable 0169
		/// <summary>
		/// Found by name through "GetBboxHandler" in the Register attribute on Bbox. The unlocked
		/// check can let two threads each build a delegate, and either one works.
		/// </summary>
		static Delegate GetBboxHandler ()
		{
			if (cb_bbox == null)
				cb_bbox = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Bbox);
			return cb_bbox;
		}

		/// <summary>
		/// Looks up the managed object behind native__this without taking ownership of the borrowed
		/// reference. It calls that object's Bbox override and returns a new local reference, or
		/// IntPtr.Zero for null.
		/// </summary>
		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiLineString __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate for coordinates(), created lazily in the same way as cb_bbox.
		/// </summary>
		static Delegate cb_coordinates;
#pragma warning disable 0169
		static Delegate GetCoordinatesHandler ()
		{
			if (cb_coordinates == null)
				cb_coordinates = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Coordinates);
			return cb_coordinates;
		}

		/// <summary>
		/// Converts the managed nested list, a list of lines that are each a list of Point, into a
		/// Java list handle, so Java receives a java.util.List result.
		/// </summary>
		static IntPtr n_Coordinates (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiLineString __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>.ToLocalJniHandle (__this.Coordinates ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/MultiLineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiLineString FromJson (string json)
		{
			// Java string local reference owned by this call; it is deleted in finally even if
			// fromJson throws.
			IntPtr native_json = JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/MultiLineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='fromLineString' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.LineString']]"
		[global::Android.Runtime.Register ("fromLineString", "(Lcom/mapbox/geojson/LineString;)Lcom/mapbox/geojson/MultiLineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiLineString FromLineString (global::Com.Mapbox.Geojson.LineString lineString)
		{
			// No local reference is made here: the LineString's own handle is passed, or
			// IntPtr.Zero for null. KeepAlive keeps its wrapper reachable until Java returns.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((lineString == null) ? IntPtr.Zero : ((global::Java.Lang.Object) lineString).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLineString.(Lcom/mapbox/geojson/LineString;)Lcom/mapbox/geojson/MultiLineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (lineString);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='fromLineString' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.LineString'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[global::Android.Runtime.Register ("fromLineString", "(Lcom/mapbox/geojson/LineString;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiLineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiLineString FromLineString (global::Com.Mapbox.Geojson.LineString lineString, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			// Adds a BoundingBox as the second argument. A null bbox is passed to the Java method
			// as a Java null.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((lineString == null) ? IntPtr.Zero : ((global::Java.Lang.Object) lineString).Handle);
				__args [1] = new JniArgumentValue ((bbox == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLineString.(Lcom/mapbox/geojson/LineString;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiLineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (lineString);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='fromLineStrings' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.LineString&gt;']]"
		[global::Android.Runtime.Register ("fromLineStrings", "(Ljava/util/List;)Lcom/mapbox/geojson/MultiLineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiLineString FromLineStrings (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.LineString> lineStrings)
		{
			// Turns the managed list into a Java list local reference owned by this method, so it
			// is deleted in finally. KeepAlive then keeps the managed list reachable until after
			// the call.
			IntPtr native_lineStrings = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.LineString>.ToLocalJniHandle (lineStrings);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_lineStrings);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLineStrings.(Ljava/util/List;)Lcom/mapbox/geojson/MultiLineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_lineStrings);
				GC.KeepAlive (lineStrings);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='fromLineStrings' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.LineString&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[global::Android.Runtime.Register ("fromLineStrings", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiLineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiLineString FromLineStrings (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.LineString> lineStrings, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			// Same list handling as the one-argument overload, plus the bbox handle passed
			// directly as the second argument.
			IntPtr native_lineStrings = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.LineString>.ToLocalJniHandle (lineStrings);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_lineStrings);
				__args [1] = new JniArgumentValue ((bbox == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLineStrings.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiLineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_lineStrings);
				GC.KeepAlive (lineStrings);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='fromLngLats' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;java.util.List&lt;com.mapbox.geojson.Point&gt;&gt;']]"
		[global::Android.Runtime.Register ("fromLngLats", "(Ljava/util/List;)Lcom/mapbox/geojson/MultiLineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiLineString FromLngLats (global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>> points)
		{
			// points is a list of lines, each a list of Point; for example, two lines of three
			// points each form an outer list of two inner lists. The outer handle is a local
			// reference that is deleted in finally.
			IntPtr native_points = global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_points);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/MultiLineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_points);
				GC.KeepAlive (points);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='fromLngLats' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;java.util.List&lt;com.mapbox.geojson.Point&gt;&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[global::Android.Runtime.Register ("fromLngLats", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiLineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiLineString FromLngLats (global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>> points, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			// Same as the one-argument FromLngLats, with the bbox handle added as the second
			// argument.
			IntPtr native_points = global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_points);
				__args [1] = new JniArgumentValue ((bbox == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiLineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_points);
				GC.KeepAlive (points);
				GC.KeepAlive (bbox);
			}
		}

		/// <summary>
		/// Delegate for lineStrings(), created lazily for Java-to-managed calls.
		/// </summary>
		static Delegate cb_lineStrings;
#pragma warning disable 0169
		static Delegate GetLineStringsHandler ()
		{
			if (cb_lineStrings == null)
				cb_lineStrings = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_LineStrings);
			return cb_lineStrings;
		}

		/// <summary>
		/// Returns the managed override's result to Java as a Java list local reference.
		/// </summary>
		static IntPtr n_LineStrings (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiLineString __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.LineString>.ToLocalJniHandle (__this.LineStrings ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='lineStrings' and count(parameter)=0]"
		[global::Android.Runtime.Register ("lineStrings", "()Ljava/util/List;", "GetLineStringsHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.LineString> LineStrings ()
		{
			// LineStrings is virtual and registered with GetLineStringsHandler.
			// InvokeVirtualObjectMethod chooses a virtual or a nonvirtual call from this
			// instance's managed type, so that a managed override calling base reaches Java's
			// lineStrings().
			const string __id = "lineStrings.()Ljava/util/List;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// FromJniHandle wraps the returned Java list as a managed IList and takes over the
			// local reference.
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.LineString>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate for Java's toJson() callback.
		/// </summary>
		static Delegate cb_toJson;
#pragma warning disable 0169
		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ToJson);
			return cb_toJson;
		}

		/// <summary>
		/// Turns the managed override's string into a new Java string local reference for the
		/// return value.
		/// </summary>
		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiLineString __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='toJson' and count(parameter)=0]"
		[global::Android.Runtime.Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public virtual unsafe string ToJson ()
		{
			// Uses the same virtual-or-nonvirtual dispatch as LineStrings. GetString turns the
			// Java result into a managed string and frees the local reference.
			const string __id = "toJson.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate for Java's type() callback. GetTypeHandler is a static member of this binding
		/// and is separate from object.GetType.
		/// </summary>
		static Delegate cb_type;
#pragma warning disable 0169
		static Delegate GetTypeHandler ()
		{
			if (cb_type == null)
				cb_type = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Type);
			return cb_type;
		}

		/// <summary>
		/// Returns the string from the managed Type override to Java as a new string local
		/// reference.
		/// </summary>
		static IntPtr n_Type (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiLineString __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiLineString> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Type ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='bbox' and count(parameter)=0]"
		[global::Android.Runtime.Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public abstract global::Com.Mapbox.Geojson.BoundingBox Bbox ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='coordinates' and count(parameter)=0]"
		[global::Android.Runtime.Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public abstract global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>> Coordinates ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiLineString']/method[@name='type' and count(parameter)=0]"
		[global::Android.Runtime.Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public abstract string Type ();

	}
}
