/*
 * Binds the Java class com/mapbox/geojson/MultiPolygon to an abstract managed type, so C# code can
 * build, read and serialize multi-polygon geometries through JNI. The static factories turn
 * managed arguments into JNI references and call the matching Java static method by its
 * name-and-signature string. They then wrap the returned local reference as a managed peer. Calls
 * also run from Java to C#: each Get…Handler lazily builds a delegate Java can invoke, and its n_
 * callback finds the managed peer from the raw handle, runs the managed member and returns the
 * result as a new local reference. MultiPolygonInvoker gives the abstract members bodies that call
 * Java, and each JNI lookup in the base class goes through the one static _members table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;

namespace Com.Mapbox.Geojson {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/MultiPolygon", DoNotGenerateAcw=true)]
	public abstract class MultiPolygon : global::Java.Lang.Object, global::Java.IO.ISerializable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='bbox' and count(parameter)=0]"
		[global::Android.Runtime.Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public abstract global::Com.Mapbox.Geojson.BoundingBox Bbox ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='coordinates' and count(parameter)=0]"
		[global::Android.Runtime.Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public abstract global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>> Coordinates ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='type' and count(parameter)=0]"
		[global::Android.Runtime.Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public abstract string Type ();

		/// <summary>
		/// Raw JNI handle of the Java class object, taken from the shared _members table, for code
		/// that needs the class reference directly rather than an instance.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Java.Lang.Object machinery this class's member table, so instance calls
		/// resolve against com/mapbox/geojson/MultiPolygon; the invoker overrides it with a table
		/// of its own.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType let the base class decide whether a call on this
		/// instance must dispatch virtually (a managed subclass may override it) or can go
		/// non-virtually to this Java class; both come from _members so they match the registered
		/// class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// For this class the managed peer type is MultiPolygon itself, so only instances of a
		/// further subclass fall on the virtual-dispatch side.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer tells the base class whether to take over, copy
		/// or leave the caller's reference.
		/// </summary>
		protected MultiPolygon (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/constructor[@name='MultiPolygon' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe MultiPolygon () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java object is already bound to this peer, so no second
			// Java instance is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniObjectReference o;
				// StartCreateInstance obtains the Java object for the ()V constructor, using
				// GetType() so a managed subclass is handled. SetHandle takes ownership of that
				// local reference, and only then does FinishCreateInstance complete construction
				// on the now-bound peer.
				o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for Java-to-managed bbox calls, built on the first request and reused
		/// afterwards.
		/// </summary>
		static Delegate cb_bbox;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on Bbox, so the runtime asks for it when Java methods
		/// are bound to a managed subclass; the null check makes creation lazy.
		/// </summary>
		static Delegate GetBboxHandler ()
		{
			if (cb_bbox == null)
				cb_bbox = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Bbox);
			return cb_bbox;
		}

		/// <summary>
		/// Java calls this for bbox on an object with a managed peer.
		/// </summary>
		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer: the this-handle belongs to the Java caller, so the lookup must not
			// take ownership of it.
			global::Com.Mapbox.Geojson.MultiPolygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Bbox result goes back as a new local reference, which the Java side then
			// owns.
			return JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the coordinates callback, filled lazily like the bbox one.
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
		/// Java calls this for coordinates on an object with a managed peer.
		/// </summary>
		static IntPtr n_Coordinates (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiPolygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed three-level list (polygons, each a list of rings, each ring a
			// list of points, as in the GeoJSON MultiPolygon layout) into one java.util.List local
			// reference for Java.
			return JavaList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>>.ToLocalJniHandle (__this.Coordinates ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public unsafe static global::Com.Mapbox.Geojson.MultiPolygon FromJson (string json)
		{
			// The JSON text becomes a Java string local reference; the finally block frees it
			// whether or not the call throws.
			IntPtr native_json = JNIEnv.NewString (json);
			try {
				// Arguments are packed into a stack buffer in the order of the Java signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				// Static call to fromJson, looked up by the exact name-and-signature string, so
				// the string must match the Java method.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/MultiPolygon;", __args);
				// TransferLocalRef gives the returned local reference to the managed wrapper, so
				// it is not deleted here.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromLngLats' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;java.util.List&lt;java.util.List&lt;com.mapbox.geojson.Point&gt;&gt;&gt;']]"
		[global::Android.Runtime.Register ("fromLngLats", "(Ljava/util/List;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public unsafe static global::Com.Mapbox.Geojson.MultiPolygon FromLngLats (global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>> points)
		{
			// Converts the nested managed list into a Java list local reference, which this method
			// owns and deletes in finally.
			IntPtr native_points = global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_points);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/MultiPolygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_points);
				// Keeps the managed list reachable until the Java call has finished with the list
				// built from it.
				GC.KeepAlive (points);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromLngLats' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;java.util.List&lt;java.util.List&lt;com.mapbox.geojson.Point&gt;&gt;&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[global::Android.Runtime.Register ("fromLngLats", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public unsafe static global::Com.Mapbox.Geojson.MultiPolygon FromLngLats (global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>> points, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			// Same conversion as the single-argument overload; only the list needs a local
			// reference deleted afterwards, because bbox already has its own handle.
			IntPtr native_points = global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_points);
				// A null bbox is passed to Java as a null reference instead of failing here; how
				// fromLngLats treats it is up to the Java side.
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_points);
				GC.KeepAlive (points);
				// bbox's handle was borrowed, not copied, so the peer must stay alive until the
				// call returns.
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromPolygon' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Polygon']]"
		[global::Android.Runtime.Register ("fromPolygon", "(Lcom/mapbox/geojson/Polygon;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public unsafe static global::Com.Mapbox.Geojson.MultiPolygon FromPolygon (global::Com.Mapbox.Geojson.Polygon polygon)
		{
			// polygon is already a Java peer, so its existing handle is passed directly; no local
			// reference is created and the finally only keeps the argument alive.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Null becomes a Java null reference rather than an exception here.
				__args [0] = new JniArgumentValue (polygon == null ? IntPtr.Zero : ((global::Java.Lang.Object) polygon).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromPolygon.(Lcom/mapbox/geojson/Polygon;)Lcom/mapbox/geojson/MultiPolygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (polygon);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromPolygon' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Polygon'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[global::Android.Runtime.Register ("fromPolygon", "(Lcom/mapbox/geojson/Polygon;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public unsafe static global::Com.Mapbox.Geojson.MultiPolygon FromPolygon (global::Com.Mapbox.Geojson.Polygon polygon, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			// Same pattern as the one-argument FromPolygon, with both arguments borrowed handles
			// of existing peers.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (polygon == null ? IntPtr.Zero : ((global::Java.Lang.Object) polygon).Handle);
				// A null bbox is sent as a Java null.
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromPolygon.(Lcom/mapbox/geojson/Polygon;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (polygon);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromPolygons' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Polygon&gt;']]"
		[global::Android.Runtime.Register ("fromPolygons", "(Ljava/util/List;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public unsafe static global::Com.Mapbox.Geojson.MultiPolygon FromPolygons (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Polygon> polygons)
		{
			// Builds a Java list from the managed list of Polygon peers; this local reference is
			// owned here and deleted in finally.
			IntPtr native_polygons = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Polygon>.ToLocalJniHandle (polygons);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_polygons);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromPolygons.(Ljava/util/List;)Lcom/mapbox/geojson/MultiPolygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_polygons);
				GC.KeepAlive (polygons);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromPolygons' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Polygon&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[global::Android.Runtime.Register ("fromPolygons", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public unsafe static global::Com.Mapbox.Geojson.MultiPolygon FromPolygons (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Polygon> polygons, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			// Same as the one-argument FromPolygons, plus a borrowed bbox handle.
			IntPtr native_polygons = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Polygon>.ToLocalJniHandle (polygons);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_polygons);
				// A null bbox reaches Java as a null reference.
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromPolygons.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Only the list reference was created here, so it is the only one deleted;
				// polygons and bbox are kept alive until the call ends.
				JNIEnv.DeleteLocalRef (native_polygons);
				GC.KeepAlive (polygons);
				GC.KeepAlive (bbox);
			}
		}

		/// <summary>
		/// Cached delegate for the polygons callback, named in the Register attribute on Polygons.
		/// </summary>
		static Delegate cb_polygons;
#pragma warning disable 0169
		static Delegate GetPolygonsHandler ()
		{
			if (cb_polygons == null)
				cb_polygons = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Polygons);
			return cb_polygons;
		}

		/// <summary>
		/// Java calls this for polygons when a managed subclass overrides Polygons; the managed
		/// list becomes a Java list local reference owned by the caller.
		/// </summary>
		static IntPtr n_Polygons (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiPolygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<global::Com.Mapbox.Geojson.Polygon>.ToLocalJniHandle (__this.Polygons ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='polygons' and count(parameter)=0]"
		[global::Android.Runtime.Register ("polygons", "()Ljava/util/List;", "GetPolygonsHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Polygon> Polygons ()
		{
			// Unlike the abstract members, polygons has a Java body, so this virtual call
			// dispatches through JNI to whichever Java implementation the object has.
			const string __id = "polygons.()Ljava/util/List;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the returned Java list as a managed JavaList that takes over the local
				// reference.
				return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Polygon>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the toJson callback.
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
		/// Java calls this for toJson on a managed subclass.
		/// </summary>
		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiPolygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed string is copied into a new Java string whose local reference is handed
			// back to Java.
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='toJson' and count(parameter)=0]"
		[global::Android.Runtime.Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public virtual unsafe string ToJson ()
		{
			// Virtual call to Java toJson, so an override in the Java object's own class is used.
			const string __id = "toJson.()Ljava/lang/String;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Copies the Java string into a managed string and frees the returned local
				// reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the type callback, named in the Register attribute on the abstract
		/// Type.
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
		/// Java calls this for type on a managed subclass.
		/// </summary>
		static IntPtr n_Type (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiPolygon __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Type result is copied into a new Java string local reference for the
			// caller.
			return JNIEnv.NewString (__this.Type ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Member table shared by every member of this class: it maps
		/// com/mapbox/geojson/MultiPolygon to MultiPolygon and holds the class and method lookups.
		/// As a static readonly field it is built once for the type.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/MultiPolygon", typeof (MultiPolygon));
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/MultiPolygon", DoNotGenerateAcw=true)]
	internal class MultiPolygonInvoker : MultiPolygon {

		/// <summary>
		/// Concrete subclass used to wrap Java MultiPolygon objects, since the abstract base cannot
		/// be instantiated; the constructor only passes the handle and ownership mode on.
		/// </summary>
		public MultiPolygonInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Has its own member table keyed to MultiPolygonInvoker, so ThresholdType reports this
		/// class; ThresholdClass is not overridden and still comes from the base table.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='bbox' and count(parameter)=0]"
		[global::Android.Runtime.Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public override unsafe global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			// InvokeAbstractObjectMethod always dispatches virtually, since an abstract Java
			// method has no body to call non-virtually.
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// The returned bounding box takes over the local reference.
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='coordinates' and count(parameter)=0]"
		[global::Android.Runtime.Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public override unsafe global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>> Coordinates ()
		{
			// Calls the Java coordinates implementation of the wrapped object.
			const string __id = "coordinates.()Ljava/util/List;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// Wraps the Java result as a nested managed list that owns the local reference.
			return global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='type' and count(parameter)=0]"
		[global::Android.Runtime.Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public override unsafe string Type ()
		{
			// Calls the Java type implementation of the wrapped object.
			const string __id = "type.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// Copies the Java string and frees the local reference.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Separate table from the base class's, so member lookups made by the invoker report
		/// MultiPolygonInvoker as the managed peer type.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/MultiPolygon", typeof (MultiPolygonInvoker));
	}
}
