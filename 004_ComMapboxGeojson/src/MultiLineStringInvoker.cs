/*
 * Gives the abstract managed MultiLineString a concrete type, so a Java MultiLineString object can
 * be wrapped and called from managed code. Each override sends a no-argument call to the wrapped
 * Java object, using the cached ID for its "name.signature" key. It then converts the returned
 * local reference into a managed BoundingBox, a nested list of Points or a string, taking
 * ownership of the reference.
 */
using Android.Runtime;

namespace Com.Mapbox.Geojson {

	[global::Android.Runtime.Register("com/mapbox/geojson/MultiLineString", DoNotGenerateAcw=true)]
	internal class MultiLineStringInvoker : global::Com.Mapbox.Geojson.MultiLineString {

		/// <summary>
		/// Peer-member table for the Java MultiLineString class, keyed to this invoker's type.
		/// Method IDs looked up through it are reused across calls.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/mapbox/geojson/MultiLineString", typeof (MultiLineStringInvoker));

		/// <summary>
		/// Wraps an existing Java reference under the ownership rule given by transfer.
		/// </summary>
		public MultiLineStringInvoker (nint handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports this invoker's type so the runtime can compare it with an instance's real type
		/// when dispatching.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Abstract invocation reaches the Java object's own bbox; the zero-length argument array
		/// matches the empty signature.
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
		/// Coordinates come back as one Java list whose elements are themselves lists of Points,
		/// one inner list per line.
		/// </summary>
		[global::Android.Runtime.Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public unsafe override System.Collections.Generic.IList<System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>> Coordinates ()
		{
			const string __id = "coordinates.()Ljava/util/List;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			// Only the outer list is wrapped here, and it takes over the returned local reference.
			// The element type tells JavaList to present each element as an IList of Point.
			return global::Android.Runtime.JavaList<System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public unsafe override string Type ()
		{
			const string __id = "type.()Ljava/lang/String;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			// The string result is read and its local reference released.
			return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
