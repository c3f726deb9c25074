/*
 * Gives the abstract managed GeometryCollection a concrete type, so that a Java GeometryCollection
 * object can be wrapped and used from managed code. Each of the three overrides looks up its Java
 * method in the shared _members table by a "name.signature" key and calls it on the wrapped object
 * with no arguments. It then turns the returned local reference into a managed value that takes
 * ownership of that reference.
 */
using Android.Runtime;

namespace Com.Mapbox.Geojson {

	[global::Android.Runtime.Register("com/mapbox/geojson/GeometryCollection", DoNotGenerateAcw=true)]
	internal class GeometryCollectionInvoker : global::Com.Mapbox.Geojson.GeometryCollection {

		/// <summary>
		/// Peer-member table keyed by the Java class name. Its method lookups cache JNI method IDs
		/// under the "name.signature" strings used below, so each ID is resolved once rather than
		/// on every call.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/mapbox/geojson/GeometryCollection", typeof (GeometryCollectionInvoker));

		/// <summary>
		/// Wraps an existing Java reference. The transfer value tells the base whether this peer
		/// now owns the reference or must leave it to the caller.
		/// </summary>
		public GeometryCollectionInvoker (nint handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdType is the managed type the runtime compares with an instance's actual type
		/// when choosing how to dispatch. Returning ManagedPeerType ties that choice to this
		/// invoker.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Abstract invocation dispatches through the Java object's own class, because the managed
		/// side has no body to fall back to. The zero-length stackalloc is the empty argument list,
		/// and TransferLocalRef hands the returned local reference to the wrapper, which releases
		/// it.
		/// </summary>
		[global::Android.Runtime.Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public unsafe override global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.Register ("geometries", "()Ljava/util/List;", "GetGeometriesHandler")]
		public unsafe override System.Collections.Generic.IList<global::Com.Mapbox.Geojson.IGeometry> Geometries ()
		{
			const string __id = "geometries.()Ljava/util/List;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			// JavaList wraps the returned java.util.List handle, takes over its local reference
			// and exposes it as an IList of IGeometry.
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.IGeometry>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public unsafe override string Type ()
		{
			const string __id = "type.()Ljava/lang/String;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			// Because ownership is transferred, GetString reads the Java string into a managed
			// string and then frees the local reference.
			return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
