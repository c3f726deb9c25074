/*
 * Gives the abstract members of the bound Point type bodies that forward each call over JNI, so a
 * Java Point object can be wrapped even though Point itself is abstract. Each method looks up its
 * Java method by name-and-signature in _members, calls it virtually on this object and turns the
 * returned local reference into a managed value that takes it over.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;

namespace Com.Mapbox.Geojson {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/Point", DoNotGenerateAcw=true)]
	internal class PointInvoker : Point {

		/// <summary>
		/// Only wraps an existing Java handle; ownership follows transfer.
		/// </summary>
		public PointInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Uses its own member table, so lookups resolve against com/mapbox/geojson/Point.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports PointInvoker as the managed peer type.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='bbox' and count(parameter)=0]"
		[global::Android.Runtime.Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public override unsafe global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";
			// Virtual dispatch is needed because bbox is abstract.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='coordinates' and count(parameter)=0]"
		[global::Android.Runtime.Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public override unsafe global::System.Collections.Generic.IList<global::Java.Lang.Double> Coordinates ()
		{
			// Forwards coordinates to the Java implementation of the wrapped object.
			const string __id = "coordinates.()Ljava/util/List;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// Returns the position as boxed Java doubles, in GeoJSON position order, as a managed
			// list that owns the local reference.
			return global::Android.Runtime.JavaList<global::Java.Lang.Double>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='type' and count(parameter)=0]"
		[global::Android.Runtime.Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public override unsafe string Type ()
		{
			const string __id = "type.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// Copies the Java type string and frees the local reference.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Member table keyed to PointInvoker and built once for the type.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/Point", typeof (PointInvoker));
	}
}
