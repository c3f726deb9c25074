/*
 * Gives the abstract BoundingBox a concrete managed type, so the runtime can wrap Java objects
 * that have no managed subclass. Its Northeast and Southwest forward to the Java implementations.
 * It keeps its own _members cache keyed to typeof(BoundingBoxInvoker), while the non-abstract
 * members inherited from BoundingBox keep using that class's cache.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Com.Mapbox.Geojson;

namespace Com.Mapbox.Geojson {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/BoundingBox", DoNotGenerateAcw=true)]
	internal class BoundingBoxInvoker : global::Com.Mapbox.Geojson.BoundingBox {
		/// <summary>
		/// The runtime uses this constructor to wrap an existing Java reference; transfer decides
		/// who owns that reference.
		/// </summary>
		public BoundingBoxInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// A separate cache, so that ManagedPeerType, and with it ThresholdType, is
		/// BoundingBoxInvoker rather than BoundingBox.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/BoundingBox", typeof (BoundingBoxInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='northeast' and count(parameter)=0]"
		[global::Android.Runtime.Register ("northeast", "()Lcom/mapbox/geojson/Point;", "GetNortheastHandler")]
		public override unsafe global::Com.Mapbox.Geojson.Point Northeast ()
		{
			const string __id = "northeast.()Lcom/mapbox/geojson/Point;";
			// InvokeAbstractObjectMethod makes a virtual JNI call, so the concrete Java class's
			// northeast() runs. The wrapper takes over the returned Point local reference, and a
			// Java null gives null.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='southwest' and count(parameter)=0]"
		[global::Android.Runtime.Register ("southwest", "()Lcom/mapbox/geojson/Point;", "GetSouthwestHandler")]
		public override unsafe global::Com.Mapbox.Geojson.Point Southwest ()
		{
			const string __id = "southwest.()Lcom/mapbox/geojson/Point;";
			// Same virtual dispatch and result handling for southwest().
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
