/*
 * Gives the abstract managed LineString a concrete type, so a Java LineString object can be
 * wrapped and called from managed code. The bbox, coordinates and type overrides each call the
 * matching Java method on the wrapped object with no arguments. They find it in the _members table
 * by a "name.signature" key and convert the returned local reference into a managed value that
 * takes over that reference.
 */
using Android.Runtime;

namespace Com.Mapbox.Geojson {

	[global::Android.Runtime.Register("com/mapbox/geojson/LineString", DoNotGenerateAcw=true)]
	internal class LineStringInvoker : global::Com.Mapbox.Geojson.LineString {

		/// <summary>
		/// Peer members for com/mapbox/geojson/LineString, registered under this invoker's type.
		/// Method IDs are cached here by their lookup strings.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/mapbox/geojson/LineString", typeof (LineStringInvoker));

		/// <summary>
		/// Wraps an existing handle; transfer decides whether this peer owns the reference.
		/// </summary>
		public LineStringInvoker (nint handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The managed type the runtime checks an instance against when choosing how to dispatch.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Invoked as abstract, so the call always reaches the Java object's own implementation.
		/// The empty stackalloc means no arguments are passed.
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
		/// The returned java.util.List handle is wrapped as an IList of Point. TransferLocalRef
		/// gives the wrapper that local reference to release.
		/// </summary>
		[global::Android.Runtime.Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public unsafe override System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> Coordinates ()
		{
			const string __id = "coordinates.()Ljava/util/List;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public unsafe override string Type ()
		{
			const string __id = "type.()Ljava/lang/String;";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			// Converts the returned Java string and frees its local reference.
			return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
