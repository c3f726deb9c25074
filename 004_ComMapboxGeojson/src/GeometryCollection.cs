/*
 * Lets C# code build GeoJSON geometry collections from one geometry, a list of geometries or a
 * JSON string, optionally with a bounding box, by calling the Java GeometryCollection class
 * through JNI. Because the class implements IGeometry, a collection can itself be passed wherever
 * a geometry is accepted, including into its own factories. Each factory turns its arguments into
 * JNI references, calls the Java static method through the shared _members table, frees its
 * temporaries, and wraps the returned reference. The cb_ fields, handler methods and n_ methods
 * let Java call the Bbox, Geometries, ToJson and Type overrides of managed subclasses.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/GeometryCollection", DoNotGenerateAcw=true)]
	public abstract class GeometryCollection : global::Java.Lang.Object, global::Com.Mapbox.Geojson.IGeometry {
		/// <summary>
		/// Raw JNI handle of the Java GeometryCollection class, read from _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the base class the member table it uses to resolve this class's Java method IDs.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
		/// <summary>
		/// Together with ThresholdType, reports the Java class and managed type this binding maps
		/// to, so calls on further-derived managed types can be told apart from calls on this type.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer decides whether this wrapper takes
		/// over the given reference.
		/// </summary>
		protected GeometryCollection (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Shared static table keyed to the Java class name; every method lookup in this class goes
		/// through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/GeometryCollection", typeof (GeometryCollection));

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public abstract global::Com.Mapbox.Geojson.BoundingBox Bbox ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='geometries' and count(parameter)=0]"
		[Register ("geometries", "()Ljava/util/List;", "GetGeometriesHandler")]
		public abstract global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.IGeometry> Geometries ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public abstract string Type ();

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/constructor[@name='GeometryCollection' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe GeometryCollection () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The constructor stops here when a Java object is already bound, so no second Java
			// object is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniObjectReference o;
				// GetType() is passed so that a managed subclass gets a Java object of its own
				// registered type.
				o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// The handle is attached before the Java constructor runs, so any callback made
				// during construction finds this peer.
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Cached bbox callback delegate, built once by GetBboxHandler and reused for later
		/// registrations.
		/// </summary>
		static Delegate cb_bbox;
#pragma warning disable 0169
		static Delegate GetBboxHandler ()
		{
			if (cb_bbox == null)
				cb_bbox = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Bbox);
			return cb_bbox;
		}

		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the Java caller keeps ownership of the reference to
			// the object being called.
			global::Com.Mapbox.Geojson.GeometryCollection __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='fromGeometries' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Geometry&gt;']]"
		[Register ("fromGeometries", "(Ljava/util/List;)Lcom/mapbox/geojson/GeometryCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.GeometryCollection FromGeometries (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.IGeometry> geometries)
		{
			// Converts the managed geometry list into a Java java.util.List local reference, which
			// the finally block always deletes.
			var __a0 = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.IGeometry>.ToLocalJniHandle (geometries);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (__a0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromGeometries.(Ljava/util/List;)Lcom/mapbox/geojson/GeometryCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (__a0);
				// Keeps the managed list reachable until the Java call has returned.
				global::System.GC.KeepAlive (geometries);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='fromGeometries' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Geometry&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromGeometries", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/GeometryCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.GeometryCollection FromGeometries (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.IGeometry> geometries, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			var __a0 = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.IGeometry>.ToLocalJniHandle (geometries);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (__a0);
				// A null bbox is passed to Java as a null reference, just like a null geometry.
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromGeometries.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/GeometryCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (__a0);
				global::System.GC.KeepAlive (geometries);
				global::System.GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='fromGeometry' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Geometry']]"
		[Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;)Lcom/mapbox/geojson/GeometryCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.GeometryCollection FromGeometry (global::Com.Mapbox.Geojson.IGeometry geometry)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A non-null geometry must be a Java.Lang.Object at run time; an IGeometry
				// implemented any other way fails this cast with InvalidCastException before Java
				// is called.
				__args [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromGeometry.(Lcom/mapbox/geojson/Geometry;)Lcom/mapbox/geojson/GeometryCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps the geometry's wrapper alive so its finalizer cannot release the handle
				// during the Java call.
				global::System.GC.KeepAlive (geometry);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='fromGeometry' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Geometry'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/GeometryCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.GeometryCollection FromGeometry (global::Com.Mapbox.Geojson.IGeometry geometry, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Both arguments follow the rule above: null becomes IntPtr.Zero, and any non-null
				// value must be a Java.Lang.Object.
				__args [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/GeometryCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				global::System.GC.KeepAlive (geometry);
				global::System.GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/GeometryCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.GeometryCollection FromJson (string json)
		{
			// Copies the JSON text into a Java string local reference, which is freed in finally
			// even if parsing throws.
			var __a0 = JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (__a0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/GeometryCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (__a0);
			}
		}

		/// <summary>
		/// Cached delegate for the geometries callback, created lazily by GetGeometriesHandler.
		/// </summary>
		static Delegate cb_geometries;
#pragma warning disable 0169
		static Delegate GetGeometriesHandler ()
		{
			if (cb_geometries == null)
				cb_geometries = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Geometries);
			return cb_geometries;
		}

		static IntPtr n_Geometries (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.GeometryCollection __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The managed IList of geometries is converted into a Java list local reference that
			// is returned to the caller.
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.IGeometry>.ToLocalJniHandle (__this.Geometries ());
		}
#pragma warning restore 0169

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

		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.GeometryCollection __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The managed ToJson result goes back to Java as a new Java string.
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public virtual unsafe string ToJson ()
		{
			// Virtual dispatch on the Java side means that an override of toJson in a Java
			// subclass is the one that runs; GetString frees the returned reference.
			return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("toJson.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the type callback.
		/// </summary>
		static Delegate cb_type;
#pragma warning disable 0169
		static Delegate GetTypeHandler ()
		{
			if (cb_type == null)
				cb_type = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Type);
			return cb_type;
		}

		static IntPtr n_Type (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.GeometryCollection __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The managed Type override's string is returned to Java as a new Java string.
			return JNIEnv.NewString (__this.Type ());
		}
#pragma warning restore 0169

	}
}
