/*
 * Binds the Java MultiPoint class so managed code can build MultiPoint values from JSON or from a
 * list of Points, read their bounding box, coordinates and type, and turn them back into JSON. The
 * abstract MultiPoint holds the static factories, the constructor and the n_ callbacks through
 * which Java reaches a managed subclass. MultiPointInvoker is the concrete type used to wrap a
 * Java MultiPoint, and it forwards the three abstract methods to Java. Each class keeps its own
 * peer-member table for the same Java class. Every call converts managed arguments to JNI
 * references, invokes the Java method by name and signature, and wraps the returned reference.
 */
using System;
using Android.Runtime;

namespace Com.Mapbox.Geojson {

	[global::Android.Runtime.Register("com/mapbox/geojson/MultiPoint", DoNotGenerateAcw=true)]
	public abstract class MultiPoint : global::Java.Lang.Object, global::Java.IO.ISerializable {

		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/mapbox/geojson/MultiPoint", typeof (MultiPoint));

		/// <summary>
		/// Handle of the Java MultiPoint class. The new keyword hides the base member of the same
		/// name, so code in this class uses MultiPoint's class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType name the bound Java class and managed type. The runtime
		/// compares them with an instance's actual type when deciding how to dispatch an inherited
		/// call.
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
		/// Used to wrap a Java object that already exists, as MultiPointInvoker does.
		/// </summary>
		protected MultiPoint (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Creates a new Java object when a managed subclass is constructed directly.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe MultiPoint () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means a Java object was bound before this body ran.
			// Returning early avoids creating a second one.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Passing GetType() lets the runtime choose the Java class for the actual managed
				// subclass rather than the abstract MultiPoint. The handle is set before
				// FinishCreateInstance runs the Java constructor, so a callback during
				// construction can find this peer.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (__r.Handle,  JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Static cache for the callback delegate. GetBboxHandler is the name given in the Register
		/// attribute on Bbox, which is how the runtime finds it.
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
		/// Entry point when Java calls bbox on an object backed by a managed subclass. The peer is
		/// found without taking the caller's reference, and the result goes back as a new local
		/// reference.
		/// </summary>
		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiPoint __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPoint> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}
#pragma warning restore 0169

		static Delegate cb_coordinates;
#pragma warning disable 0169
		static Delegate GetCoordinatesHandler ()
		{
			if (cb_coordinates == null)
				cb_coordinates = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Coordinates);
			return cb_coordinates;
		}

		/// <summary>
		/// The managed IList is turned into a Java list and returned as a local reference for the
		/// Java caller.
		/// </summary>
		static IntPtr n_Coordinates (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiPoint __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPoint> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (__this.Coordinates ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Abstract on the managed side. MultiPointInvoker forwards it to Java, and a managed
		/// subclass supplies its own, which Java reaches through n_Bbox.
		/// </summary>
		[global::Android.Runtime.Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public abstract global::Com.Mapbox.Geojson.BoundingBox Bbox ();

		[global::Android.Runtime.Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public abstract global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> Coordinates ();

		/// <summary>
		/// Parses a JSON string on the Java side. The Java string made from json is a local
		/// reference, and the finally block frees it whether or not the call throws.
		/// </summary>
		[global::Android.Runtime.Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/MultiPoint;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiPoint FromJson (string json)
		{
			IntPtr native_json = global::Android.Runtime.JNIEnv.NewString (json);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/MultiPoint;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPoint> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_json);
			}
		}

		[global::Android.Runtime.Register ("fromLngLats", "(Ljava/util/List;)Lcom/mapbox/geojson/MultiPoint;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiPoint FromLngLats (System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> points)
		{
			// The points list becomes a Java list reference that lives only until the finally
			// block deletes it.
			IntPtr native_points = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (points);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_points);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/MultiPoint;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPoint> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_points);
				// KeepAlive keeps points reachable until the Java call has returned, because only
				// a raw handle was passed and the managed object could otherwise be collected
				// during the call.
				global::System.GC.KeepAlive (points);
			}
		}

		/// <summary>
		/// Same as the one-argument overload, but also passes a bounding box. A null bbox is sent
		/// to Java as a null reference.
		/// </summary>
		[global::Android.Runtime.Register ("fromLngLats", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPoint;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiPoint FromLngLats (System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> points, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			IntPtr native_points = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (points);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_points);
				__args [1] = new global::Java.Interop.JniArgumentValue ((bbox == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPoint;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPoint> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_points);
				global::System.GC.KeepAlive (points);
				// bbox likewise stays reachable until after the call, since only its Handle was
				// passed.
				global::System.GC.KeepAlive (bbox);
			}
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
		/// A Java call to toJson on a managed subclass lands here. The managed result is turned
		/// into a new Java string.
		/// </summary>
		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiPoint __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPoint> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Unlike the abstract members, toJson has a Java implementation, so virtual invocation is
		/// used. This lets a managed override call base.ToJson and reach that Java code without
		/// calling back into itself.
		/// </summary>
		[global::Android.Runtime.Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public virtual unsafe string ToJson ()
		{
			const string __id = "toJson.()Ljava/lang/String;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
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
		/// Same reverse path for type: find the managed peer, call Type, and return the result as a
		/// new Java string.
		/// </summary>
		static IntPtr n_Type (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.MultiPoint __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPoint> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.NewString (__this.Type ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Abstract like Bbox; MultiPointInvoker below supplies the Java call.
		/// </summary>
		[global::Android.Runtime.Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public abstract string Type ();

	}

	/// <summary>
	/// Concrete subclass used to wrap a Java MultiPoint, because the abstract class cannot be
	/// instantiated. ToJson is inherited unchanged.
	/// </summary>
	[global::Android.Runtime.Register("com/mapbox/geojson/MultiPoint", DoNotGenerateAcw=true)]
	internal class MultiPointInvoker : global::Com.Mapbox.Geojson.MultiPoint {

		/// <summary>
		/// Separate table for the invoker type, so ThresholdType reports MultiPointInvoker as the
		/// managed peer type.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/mapbox/geojson/MultiPoint", typeof (MultiPointInvoker));

		public MultiPointInvoker (nint handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Abstract invocation dispatches on the Java object's class and reaches its real bbox
		/// implementation.
		/// </summary>
		[global::Android.Runtime.Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public unsafe override global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// The returned java.util.List is wrapped as an IList of Point and takes over the local
		/// reference.
		/// </summary>
		[global::Android.Runtime.Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public unsafe override System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> Coordinates ()
		{
			const string __id = "coordinates.()Ljava/util/List;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// type returns a Java string, which is converted to a managed string and its local
		/// reference released.
		/// </summary>
		[global::Android.Runtime.Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public unsafe override string Type ()
		{
			const string __id = "type.()Ljava/lang/String;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
