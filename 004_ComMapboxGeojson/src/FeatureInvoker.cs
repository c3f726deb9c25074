/*
 * Gives the abstract Feature binding a concrete subclass whose overrides call a Java Feature
 * object's methods through JNI, so a Java Feature can be queried from C#. Each method looks up its
 * Java method by name and signature in the invoker's own member table and calls it with
 * InvokeAbstractObjectMethod. It then turns the returned local reference into a managed value and
 * takes ownership of it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/Feature", DoNotGenerateAcw=true)]
	internal class FeatureInvoker : global::Com.Mapbox.Geojson.Feature {
		public FeatureInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Member table keyed to the invoker type; every call in this class looks up its Java
		/// method here.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/Feature", typeof (FeatureInvoker));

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

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public override unsafe global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			// The returned local reference is handed to the BoundingBox wrapper, which then owns
			// it.
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (_members.InstanceMethods.InvokeAbstractObjectMethod ("bbox.()Lcom/mapbox/geojson/BoundingBox;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='geometry' and count(parameter)=0]"
		[Register ("geometry", "()Lcom/mapbox/geojson/Geometry;", "GetGeometryHandler")]
		public override unsafe global::Com.Mapbox.Geojson.IGeometry Geometry ()
		{
			// The result is typed as the IGeometry interface rather than a concrete geometry
			// class, and the wrapper takes over the returned reference.
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeometry> (_members.InstanceMethods.InvokeAbstractObjectMethod ("geometry.()Lcom/mapbox/geojson/Geometry;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='id' and count(parameter)=0]"
		[Register ("id", "()Ljava/lang/String;", "GetIdHandler")]
		public override unsafe string Id ()
		{
			// id() and type() both return Java strings, which GetString converts while freeing the
			// local reference.
			return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod ("id.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public override unsafe string Type ()
		{
			return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod ("type.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
