/*
 * Lets managed code call the GeoJson interface on any Java object that implements it, and lets
 * Java call back into a managed implementation. The constructor first checks that the handle is an
 * instance of the interface, then keeps a global reference to the object's runtime class. The
 * outbound methods Bbox, ToJson and Type each look up their method ID on that class once and call
 * it directly after that. The static n_ handlers run the reverse path: Java enters through the
 * delegate cached by a Get...Handler method, the handler finds the managed peer, and the result is
 * converted back to a JNI reference.
 */
using System;
using Android.Runtime;

namespace Com.Mapbox.Geojson {

	[Register ("com/mapbox/geojson/GeoJson", DoNotGenerateAcw=true)]
	internal class IGeoJsonInvoker : Java.Lang.Object, global::Com.Mapbox.Geojson.IGeoJson, Android.Runtime.IJavaObject, global::System.IDisposable, Java.Interop.IJavaPeerable {

		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/mapbox/geojson/GeoJson", typeof (IGeoJsonInvoker));

		/// <summary>
		/// Global reference to the wrapped object's runtime class. It is set in the constructor,
		/// released in Dispose, and the method IDs below are looked up against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// The interface class itself, used by Validate for the instance-of check.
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

		public static global::Com.Mapbox.Geojson.IGeoJson GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeoJson> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle of the wrong type is rejected with an
		/// InvalidCastException naming its actual Java class before any peer is set up.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.mapbox.geojson.GeoJson"));
			return handle;
		}

		/// <summary>
		/// Zeroing class_ref after deleting it keeps a second Dispose from deleting the same global
		/// reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// A local reference lasts only for the current JNI call. The class is therefore promoted
		/// to a global reference for the invoker's lifetime, and the temporary local one is freed
		/// at once.
		/// </summary>
		public IGeoJsonInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached so the marshaling delegate around n_Bbox is built once and reused on later
		/// requests.
		/// </summary>
		static Delegate cb_bbox;
#pragma warning disable 0169
		/// <summary>
		/// Nothing in this class calls the handler methods directly; the runtime reaches them by
		/// name, so the unused-member warning is silenced around them.
		/// </summary>
		static Delegate GetBboxHandler ()
		{
			if (cb_bbox == null)
				cb_bbox = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Bbox);
			return cb_bbox;
		}

		/// <summary>
		/// DoNotTransfer is used because native__this belongs to the Java caller. The BoundingBox
		/// result goes back as a new local reference that Java then owns.
		/// </summary>
		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.IGeoJson __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeoJson> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero means the ID has not been looked up yet. The first Bbox call resolves it and later
		/// calls reuse it.
		/// </summary>
		IntPtr id_bbox;
		public global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			if (id_bbox == IntPtr.Zero)
				id_bbox = JNIEnv.GetMethodID (class_ref, "bbox", "()Lcom/mapbox/geojson/BoundingBox;");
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

		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.IGeoJson __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeoJson> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString builds a Java string from the managed result so it can be returned across
			// JNI.
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		IntPtr id_toJson;
		public string ToJson ()
		{
			if (id_toJson == IntPtr.Zero)
				id_toJson = JNIEnv.GetMethodID (class_ref, "toJson", "()Ljava/lang/String;");
			// CallObjectMethod returns a local string reference, which GetString converts and then
			// releases.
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

		static IntPtr n_Type (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.IGeoJson __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeoJson> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Type ());
		}
#pragma warning restore 0169

		IntPtr id_type;
		public string Type ()
		{
			// Same lazy lookup as Bbox; the ID is kept in its own field per instance.
			if (id_type == IntPtr.Zero)
				id_type = JNIEnv.GetMethodID (class_ref, "type", "()Ljava/lang/String;");
			string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_type), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

	}
}
