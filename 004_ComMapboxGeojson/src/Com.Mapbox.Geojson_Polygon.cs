/*
 * Lets managed code build, read and serialize GeoJSON polygons by calling a Java Polygon class
 * through JNI. The static factories turn managed strings, nested point lists, line strings and
 * bounding boxes into JNI values. They call the matching Java static method through the shared
 * _members table, wrap the returned reference, and free their temporary references in finally
 * blocks. The instance getters work the other way: they call Java and wrap its result. Each n_
 * callback, reached through a cached delegate, lets Java call a managed override. PolygonInvoker
 * is the concrete type that wraps Java polygons, since Polygon itself is abstract.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']"
	[Register ("com/mapbox/geojson/Polygon", DoNotGenerateAcw=true)]
	public abstract class Polygon : global::Java.Lang.Object, global::Java.IO.ISerializable {
		/// <summary>
		/// JNI handle of the Java class, read from the peer table so that any code needing the
		/// class reference uses the same lookup that _members already holds.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Cached callback for bbox; it stays null until GetBboxHandler first runs and is reused
		/// after that.
		/// </summary>
		static Delegate cb_bbox;
#pragma warning disable 0169
		/// <summary>
		/// This name is the third argument of the Register attribute on Bbox. The runtime uses it
		/// to find the callback when a managed subclass overrides Bbox and Java has to call into
		/// it. The delegate wraps n_Bbox through JNINativeWrapper and is created only on the first
		/// request.
		/// </summary>
		static Delegate GetBboxHandler ()
		{
			if (cb_bbox == null)
				cb_bbox = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Bbox);
			return cb_bbox;
		}

		/// <summary>
		/// Entry point that Java calls. jnienv and native__this are raw JNI pointers, and the value
		/// returned must be a JNI local reference that Java can use as the method result.
		/// </summary>
		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the reference to this object belongs to the Java
			// caller; taking it over would free a handle that Java is still using.
			global::Com.Mapbox.Geojson.Polygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed BoundingBox becomes a new local reference, which Java receives as the
			// result of bbox.
			return JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public abstract global::Com.Mapbox.Geojson.BoundingBox Bbox ();

		/// <summary>
		/// Cached callback for coordinates, filled on first use by GetCoordinatesHandler.
		/// </summary>
		static Delegate cb_coordinates;
#pragma warning disable 0169
		static Delegate GetCoordinatesHandler ()
		{
			if (cb_coordinates == null)
				cb_coordinates = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Coordinates);
			return cb_coordinates;
		}

		static IntPtr n_Coordinates (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Polygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaList converts the managed list of rings into a Java List local reference and
			// hands it back to the Java caller.
			return global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>.ToLocalJniHandle (__this.Coordinates ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='coordinates' and count(parameter)=0]"
		[Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public abstract global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>> Coordinates ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/Polygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Polygon FromJson (string json)
		{
			// Creates a Java string local reference. It is deleted in finally whether or not the
			// Java call throws, so repeated calls do not pile up local references.
			IntPtr native_json = JNIEnv.NewString (json);
			try {
				// The argument array lives on the stack, so it needs no freeing and lasts only for
				// this call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				// The key joins the Java method name with its JNI signature; this is how _members
				// picks this exact overload among Java methods that share a name.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/Polygon;", __args);
				// TransferLocalRef hands the returned local reference to the wrapper, which from
				// then on owns it and releases it.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='fromLngLats' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;java.util.List&lt;com.mapbox.geojson.Point&gt;&gt;']]"
		[Register ("fromLngLats", "(Ljava/util/List;)Lcom/mapbox/geojson/Polygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Polygon FromLngLats (global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>> coordinates)
		{
			// Converts the managed list of rings into a Java List local reference, which is
			// released in finally.
			IntPtr native_coordinates = global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>.ToLocalJniHandle (coordinates);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_coordinates);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/Polygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_coordinates);
				// Keeps the managed argument reachable until the Java call has returned, so the
				// collector cannot finalize it while its data is still in use.
				GC.KeepAlive (coordinates);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='fromLngLats' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;java.util.List&lt;com.mapbox.geojson.Point&gt;&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromLngLats", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Polygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Polygon FromLngLats (global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>> coordinates, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			IntPtr native_coordinates = global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>.ToLocalJniHandle (coordinates);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_coordinates);
				// A null bbox is passed to Java as null through IntPtr.Zero. Otherwise the
				// wrapper's existing handle is passed without making a new reference, which is why
				// bbox is kept alive until finally.
				__args [1] = new JniArgumentValue ((object) bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Polygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_coordinates);
				GC.KeepAlive (coordinates);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='fromOuterInner' and count(parameter)=3 and parameter[1][@type='com.mapbox.geojson.LineString'] and parameter[2][@type='com.mapbox.geojson.BoundingBox'] and parameter[3][@type='com.mapbox.geojson.LineString...']]"
		[Register ("fromOuterInner", "(Lcom/mapbox/geojson/LineString;Lcom/mapbox/geojson/BoundingBox;[Lcom/mapbox/geojson/LineString;)Lcom/mapbox/geojson/Polygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Polygon FromOuterInner (global::Com.Mapbox.Geojson.LineString outer, global::Com.Mapbox.Geojson.BoundingBox bbox, params global::Com.Mapbox.Geojson.LineString[] inner)
		{
			// Copies the params array into a new Java LineString array. A call such as
			// FromOuterInner(outer, bbox) with no further arguments makes C# pass an empty array,
			// so Java gets a zero-length array.
			IntPtr native_inner = JNIEnv.NewArray<global::Com.Mapbox.Geojson.LineString> (inner);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((object) outer == null ? IntPtr.Zero : ((global::Java.Lang.Object) outer).Handle);
				__args [1] = new JniArgumentValue ((object) bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				__args [2] = new JniArgumentValue (native_inner);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromOuterInner.(Lcom/mapbox/geojson/LineString;Lcom/mapbox/geojson/BoundingBox;[Lcom/mapbox/geojson/LineString;)Lcom/mapbox/geojson/Polygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Skipped when the caller passes null explicitly for inner; in that case nothing
				// is copied back and nothing is deleted.
				if (inner != null) {
					// Copies the Java array elements back into the managed array before the local
					// reference is dropped, so any element that Java replaced also shows up in
					// inner.
					JNIEnv.CopyArray (native_inner, inner);
					JNIEnv.DeleteLocalRef (native_inner);
				}
				// outer and bbox were passed by their existing handles, so they must stay
				// reachable until the Java call is done.
				GC.KeepAlive (outer);
				GC.KeepAlive (bbox);
				GC.KeepAlive (inner);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='fromOuterInner' and count(parameter)=3 and parameter[1][@type='com.mapbox.geojson.LineString'] and parameter[2][@type='com.mapbox.geojson.BoundingBox'] and parameter[3][@type='java.util.List&lt;com.mapbox.geojson.LineString&gt;']]"
		[Register ("fromOuterInner", "(Lcom/mapbox/geojson/LineString;Lcom/mapbox/geojson/BoundingBox;Ljava/util/List;)Lcom/mapbox/geojson/Polygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Polygon FromOuterInner (global::Com.Mapbox.Geojson.LineString outer, global::Com.Mapbox.Geojson.BoundingBox bbox, global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.LineString> inner)
		{
			// In the List overload, the managed list becomes a Java List rather than an array. Its
			// local reference is deleted in finally with no null check and no copy-back.
			IntPtr native_inner = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.LineString>.ToLocalJniHandle (inner);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((object) outer == null ? IntPtr.Zero : ((global::Java.Lang.Object) outer).Handle);
				__args [1] = new JniArgumentValue ((object) bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				__args [2] = new JniArgumentValue (native_inner);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromOuterInner.(Lcom/mapbox/geojson/LineString;Lcom/mapbox/geojson/BoundingBox;Ljava/util/List;)Lcom/mapbox/geojson/Polygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_inner);
				GC.KeepAlive (outer);
				GC.KeepAlive (bbox);
				GC.KeepAlive (inner);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='fromOuterInner' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.LineString'] and parameter[2][@type='com.mapbox.geojson.LineString...']]"
		[Register ("fromOuterInner", "(Lcom/mapbox/geojson/LineString;[Lcom/mapbox/geojson/LineString;)Lcom/mapbox/geojson/Polygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Polygon FromOuterInner (global::Com.Mapbox.Geojson.LineString outer, params global::Com.Mapbox.Geojson.LineString[] inner)
		{
			// Two-argument form without a bounding box. It maps to a separate Java overload,
			// chosen by the signature key below.
			IntPtr native_inner = JNIEnv.NewArray<global::Com.Mapbox.Geojson.LineString> (inner);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((object) outer == null ? IntPtr.Zero : ((global::Java.Lang.Object) outer).Handle);
				__args [1] = new JniArgumentValue (native_inner);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromOuterInner.(Lcom/mapbox/geojson/LineString;[Lcom/mapbox/geojson/LineString;)Lcom/mapbox/geojson/Polygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Same rule as the overload that takes bbox: only a non-null array is copied back
				// and released.
				if (inner != null) {
					JNIEnv.CopyArray (native_inner, inner);
					JNIEnv.DeleteLocalRef (native_inner);
				}
				GC.KeepAlive (outer);
				GC.KeepAlive (inner);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='fromOuterInner' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.LineString'] and parameter[2][@type='java.util.List&lt;com.mapbox.geojson.LineString&gt;']]"
		[Register ("fromOuterInner", "(Lcom/mapbox/geojson/LineString;Ljava/util/List;)Lcom/mapbox/geojson/Polygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Polygon FromOuterInner (global::Com.Mapbox.Geojson.LineString outer, global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.LineString> inner)
		{
			// List form without a bounding box; the signature key selects the Java overload that
			// takes a LineString and a List.
			IntPtr native_inner = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.LineString>.ToLocalJniHandle (inner);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((object) outer == null ? IntPtr.Zero : ((global::Java.Lang.Object) outer).Handle);
				__args [1] = new JniArgumentValue (native_inner);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromOuterInner.(Lcom/mapbox/geojson/LineString;Ljava/util/List;)Lcom/mapbox/geojson/Polygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_inner);
				GC.KeepAlive (outer);
				GC.KeepAlive (inner);
			}
		}

		/// <summary>
		/// Cached callback for inner, created on the first request by GetInnerHandler.
		/// </summary>
		static Delegate cb_inner;
#pragma warning disable 0169
		static Delegate GetInnerHandler ()
		{
			if (cb_inner == null)
				cb_inner = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Inner);
			return cb_inner;
		}

		/// <summary>
		/// Lets Java reach a managed override of Inner; the managed list that the override returns
		/// is converted to a Java List local reference.
		/// </summary>
		static IntPtr n_Inner (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Polygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.LineString>.ToLocalJniHandle (__this.Inner ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached callback for outer, created on the first request by GetOuterHandler.
		/// </summary>
		static Delegate cb_outer;
#pragma warning disable 0169
		static Delegate GetOuterHandler ()
		{
			if (cb_outer == null)
				cb_outer = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Outer);
			return cb_outer;
		}

		static IntPtr n_Outer (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Polygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed LineString from the override becomes a new local reference returned to
			// Java.
			return JNIEnv.ToLocalJniHandle (__this.Outer ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached callback for toJson, created on the first request by GetToJsonHandler.
		/// </summary>
		static Delegate cb_toJson;
#pragma warning disable 0169
		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ToJson);
			return cb_toJson;
		}

		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Polygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed string is copied into a new Java string, which becomes Java's return
			// value.
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached callback for type, named in the Register attribute on Type so the runtime can
		/// find the managed override.
		/// </summary>
		static Delegate cb_type;
#pragma warning disable 0169
		static Delegate GetTypeHandler ()
		{
			if (cb_type == null)
				cb_type = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Type);
			return cb_type;
		}

		static IntPtr n_Type (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Polygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Polygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same string conversion as n_ToJson, applied to the result of the Type override.
			return JNIEnv.NewString (__this.Type ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='inner' and count(parameter)=0]"
		[Register ("inner", "()Ljava/util/List;", "GetInnerHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.LineString> Inner ()
		{
			// The key is resolved by _members. Calling through it lets the runtime choose between
			// a virtual and a non-virtual Java call depending on the runtime type, so a managed
			// override that calls base does not loop back into itself.
			const string __id = "inner.()Ljava/util/List;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the returned Java List as a managed IList and takes over its local
				// reference.
				return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.LineString>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='outer' and count(parameter)=0]"
		[Register ("outer", "()Lcom/mapbox/geojson/LineString;", "GetOuterHandler")]
		public virtual unsafe global::Com.Mapbox.Geojson.LineString Outer ()
		{
			const string __id = "outer.()Lcom/mapbox/geojson/LineString;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the returned LineString and takes ownership of the local reference Java
				// returned.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public virtual unsafe string ToJson ()
		{
			// Serializes through the Java toJson method; nothing is computed on the managed side.
			const string __id = "toJson.()Ljava/lang/String;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString copies the Java string into a managed string and, because of
				// TransferLocalRef, releases the local reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public abstract string Type ();

		/// <summary>
		/// Peer table shared by every member of Polygon. It ties the Java class name to the managed
		/// type and resolves the method keys used by both the static and the instance calls.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "JNI preserves ordering")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "JNI preserves ordering")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Temporary hack.")]
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/Polygon", typeof (Polygon));

		/// <summary>
		/// The base class reads this table when it invokes Java methods on the object.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public override JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// Class handle for the level of the type hierarchy that this peer binds.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed type for this level. The base class compares the object's runtime type against
		/// it when choosing how to dispatch calls.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether the new wrapper takes over the
		/// reference it is given.
		/// </summary>
		protected Polygon (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register (".ctor", "()V", "")]
		public unsafe Polygon () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java instance already exists for this object, so creating
			// another one would leave two Java peers for one managed object.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Passing the runtime type, not typeof(Polygon), lets a managed subclass have its
				// own Java class instantiated instead of the base Java Polygon.
				JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
				// The handle must be set before FinishCreateInstance, which runs the Java
				// constructor on that same object.
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

	}

	/// <summary>
	/// Concrete wrapper used when a Java Polygon reaches managed code with no more specific managed
	/// type. It fills in the abstract members by calling into Java.
	/// </summary>
	[global::Android.Runtime.Register ("com/mapbox/geojson/Polygon", DoNotGenerateAcw=true)]
	internal class PolygonInvoker : Polygon {
		public PolygonInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Its own peer table keyed on PolygonInvoker, so ThresholdType reports this type and calls
		/// made from it dispatch as calls from the declaring type.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/Polygon", typeof (PolygonInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public override unsafe global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";
			try {
				// Uses InvokeAbstractObjectMethod because bbox is abstract on the Java side, so
				// there is no base body that could be called non-virtually.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='coordinates' and count(parameter)=0]"
		[Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public override unsafe global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>> Coordinates ()
		{
			const string __id = "coordinates.()Ljava/util/List;";
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Wraps the returned Java List of point lists and takes over its local reference.
				return global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Polygon']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public override unsafe string Type ()
		{
			const string __id = "type.()Ljava/lang/String;";
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Copies the Java type string into a managed string and frees its local reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

	}
}
