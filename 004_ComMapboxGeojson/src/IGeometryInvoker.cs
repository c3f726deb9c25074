/*
 * Wraps any Java object that implements the Geometry interface, so the bbox, toJson and type calls
 * can be made on it from managed code. Because this class also implements IGeoJson, the same three
 * methods serve callers who hold either interface. At construction the handle is checked against
 * Geometry, and a global reference to its concrete class is kept for method lookup. Each outbound
 * call resolves its method ID once per instance. The n_ handlers carry calls the other way, from
 * Java into a managed IGeometry.
 */
using System;
using Android.Runtime;

namespace Com.Mapbox.Geojson {

	[Register ("com/mapbox/geojson/Geometry", DoNotGenerateAcw=true)]
	internal class IGeometryInvoker : Java.Lang.Object, global::Com.Mapbox.Geojson.IGeometry, global::Com.Mapbox.Geojson.IGeoJson, Android.Runtime.IJavaObject, global::System.IDisposable, Java.Interop.IJavaPeerable {

		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/mapbox/geojson/Geometry", typeof (IGeometryInvoker));

		/// <summary>
		/// Runtime class of this particular object, not the interface. Resolving IDs against it
		/// finds the concrete implementation, and Dispose is responsible for freeing it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Java class for com/mapbox/geojson/Geometry, resolved from the peer-member table and
		/// compared against incoming handles.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static global::Com.Mapbox.Geojson.IGeometry GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeometry> (handle, transfer);
		}

		/// <summary>
		/// Called from the constructor's base initializer, so the type check happens before the
		/// base takes ownership of the handle. A mismatch throws instead of producing a peer whose
		/// calls would fail later.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.mapbox.geojson.Geometry"));
			return handle;
		}

		/// <summary>
		/// The global class reference is released before the base disposal, and the field is
		/// cleared so repeated disposal is harmless.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass yields a local reference. NewGlobalRef makes a copy that outlives this
		/// JNI frame, and the local one is deleted right away so it does not accumulate.
		/// </summary>
		public IGeometryInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Delegate created on the first GetBboxHandler call and cached statically, so every later
		/// request gets the same instance.
		/// </summary>
		static Delegate cb_bbox;
#pragma warning disable 0169
		static Delegate GetBboxHandler ()
		{
			if (cb_bbox == null)
				cb_bbox = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Bbox);
			return cb_bbox;
		}

		/// <summary>
		/// Java-to-managed path: the peer for native__this is looked up without claiming its
		/// reference, Bbox runs on it, and the result is returned as a fresh local handle.
		/// </summary>
		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.IGeometry __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeometry> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID, tied to class_ref. It stays zero until the first call.
		/// </summary>
		IntPtr id_bbox;
		public global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			if (id_bbox == IntPtr.Zero)
				id_bbox = JNIEnv.GetMethodID (class_ref, "bbox", "()Lcom/mapbox/geojson/BoundingBox;");
			// The returned local reference is wrapped as a BoundingBox, and TransferLocalRef lets
			// the wrapper dispose of it.
			global::Com.Mapbox.Geojson.BoundingBox __ret = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_bbox), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		static Delegate cb_toJson;
#pragma warning disable 0169
		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ToJson);
			return cb_toJson;
		}

		/// <summary>
		/// The managed ToJson result is turned into a new Java string for the Java caller.
		/// </summary>
		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.IGeometry __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeometry> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		IntPtr id_toJson;
		public string ToJson ()
		{
			if (id_toJson == IntPtr.Zero)
				id_toJson = JNIEnv.GetMethodID (class_ref, "toJson", "()Ljava/lang/String;");
			// The result is read as a string and its local reference freed because ownership is
			// transferred.
			string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_toJson), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		static Delegate cb_type;
#pragma warning disable 0169
		static Delegate GetTypeHandler ()
		{
			if (cb_type == null)
				cb_type = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Type);
			return cb_type;
		}

		/// <summary>
		/// Same reverse path for type: find the managed peer without taking ownership, then return
		/// its Type as a new Java string.
		/// </summary>
		static IntPtr n_Type (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.IGeometry __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeometry> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Type ());
		}
#pragma warning restore 0169

		IntPtr id_type;
		public string Type ()
		{
			// Looked up once per instance on first use, then reused.
			if (id_type == IntPtr.Zero)
				id_type = JNIEnv.GetMethodID (class_ref, "type", "()Ljava/lang/String;");
			string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_type), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

	}
}
