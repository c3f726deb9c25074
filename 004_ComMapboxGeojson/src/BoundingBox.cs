/*
 * Exposes the Java geojson BoundingBox class to managed code over JNI. Static factories pack their
 * arguments into a stack-allocated JniArgumentValue array, call the Java static method named by
 * its name-plus-signature key, and wrap the returned local reference as a managed BoundingBox. The
 * edge getters read doubles straight from the Java object. The abstract Northeast and Southwest
 * are the only members with registered callback handlers, so Java calls to northeast() or
 * southwest() on an object backed by a managed subclass reach the managed override through
 * n_Northeast or n_Southwest. Every call goes through the one static _members cache of class and
 * method IDs.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Com.Mapbox.Geojson;

namespace Com.Mapbox.Geojson {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/BoundingBox", DoNotGenerateAcw=true)]
	public abstract class BoundingBox : global::Java.Lang.Object, global::Java.IO.ISerializable, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// Per-type JNI cache keyed by the Java class name. Each method ID is looked up the first
		/// time its "name.signature" key is used and reused after that. Binding the cache to
		/// typeof(BoundingBox) is what ThresholdType reports.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/BoundingBox", typeof (BoundingBox));

		/// <summary>
		/// JNI class handle for com/mapbox/geojson/BoundingBox. It hides the base member of the
		/// same name, so code in this assembly gets this class rather than java.lang.Object.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}
		/// <summary>
		/// Hands the shared cache to the Java.Interop runtime, which uses it to resolve members
		/// when this peer is called.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
		/// <summary>
		/// ThresholdClass and ThresholdType mark BoundingBox as the declared Java class and managed
		/// type. The runtime compares an instance's real type against them when it chooses how to
		/// dispatch calls.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
		/// <summary>
		/// Wraps an existing Java object; transfer says whether this wrapper takes ownership of the
		/// passed reference or leaves it with the caller.
		/// </summary>
		protected BoundingBox (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/constructor[@name='BoundingBox' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe BoundingBox () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means this managed object is being attached to a Java object that
			// already exists, so creating a second Java instance must be skipped.
			if (Handle != IntPtr.Zero)
				return;

			// Creation happens in two steps around SetHandle. StartCreateInstance allocates the
			// Java object for the runtime type, which is always a subclass because BoundingBox is
			// abstract. FinishCreateInstance then runs the no-argument constructor once the handle
			// is bound to this peer.
			var __h = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// TransferLocalRef makes this peer take over the local reference, which is released
			// once the peer holds its own reference.
			SetHandle (__h.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Cached delegate for the northeast callback, built at most once by GetNortheastHandler.
		/// </summary>
		static Delegate cb_northeast;
#pragma warning disable 0169
		static Delegate GetNortheastHandler ()
		{
			// The null check is not locked, so two threads may each build a delegate; either
			// delegate works, and the last assignment wins.
			if (cb_northeast == null)
				cb_northeast = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Northeast);
			return cb_northeast;
		}

		/// <summary>
		/// Entry point that Java invokes for northeast(). native__this is borrowed from the caller,
		/// hence DoNotTransfer, and the managed result goes back to Java as a new local reference.
		/// </summary>
		static IntPtr n_Northeast (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.BoundingBox __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A null Point becomes IntPtr.Zero, which Java sees as null.
			return JNIEnv.ToLocalJniHandle (__this.Northeast ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='east' and count(parameter)=0]"
		[global::Android.Runtime.Register ("east", "()D", "")]
		public unsafe double East ()
		{
			// The key pairs the Java name with its JNI descriptor: ()D means no arguments and a
			// double result. The nonvirtual call always runs BoundingBox's own east(), and East is
			// not virtual, so there is no managed override to reach.
			const string __id = "east.()D";
			
			double __rm = _members.InstanceMethods.InvokeNonvirtualDoubleMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromCoordinates' and count(parameter)=4 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double'] and parameter[4][@type='double']]"
		[global::Android.Runtime.Register ("fromCoordinates", "(DDDD)Lcom/mapbox/geojson/BoundingBox;", "")]
		[Obsolete ("deprecated")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox FromCoordinates (double west, double south, double east, double north)
		{
			// Arguments must stay in the Java order west, south, east, north. All four are
			// doubles, so a swap still compiles and runs but builds the wrong box. The method is
			// marked Obsolete, so callers get a warning; FromLngLats takes the same parameters.
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue (west);
			__args [1] = new JniArgumentValue (south);
			__args [2] = new JniArgumentValue (east);
			__args [3] = new JniArgumentValue (north);
			// The method ID under this key is resolved on first use. A Java exception thrown by
			// fromCoordinates surfaces as a managed exception.
			var __rm = _members.StaticMethods.InvokeObjectMethod ("fromCoordinates.(DDDD)Lcom/mapbox/geojson/BoundingBox;", __args);
			// TransferLocalRef lets the wrapper take over the returned reference, and a null
			// result gives null. Because BoundingBox is abstract, a Java object with no managed
			// peer yet is wrapped in BoundingBoxInvoker.
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromCoordinates' and count(parameter)=6 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double'] and parameter[4][@type='double'] and parameter[5][@type='double'] and parameter[6][@type='double']]"
		[global::Android.Runtime.Register ("fromCoordinates", "(DDDDDD)Lcom/mapbox/geojson/BoundingBox;", "")]
		[Obsolete ("deprecated")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox FromCoordinates (double west, double south, double southwestAltitude, double east, double north, double northEastAltitude)
		{
			// The altitudes sit after each corner's latitude: west, south, southwestAltitude,
			// east, north, northEastAltitude, matching (DDDDDD).
			JniArgumentValue* __args = stackalloc JniArgumentValue [6];
			__args [0] = new JniArgumentValue (west);
			__args [1] = new JniArgumentValue (south);
			__args [2] = new JniArgumentValue (southwestAltitude);
			__args [3] = new JniArgumentValue (east);
			__args [4] = new JniArgumentValue (north);
			__args [5] = new JniArgumentValue (northEastAltitude);
			var __rm = _members.StaticMethods.InvokeObjectMethod ("fromCoordinates.(DDDDDD)Lcom/mapbox/geojson/BoundingBox;", __args);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/BoundingBox;", "")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox FromJson (string json)
		{
			// NewString creates a Java string as a local reference that this method owns, so the
			// finally block deletes it whether fromJson returns or throws.
			IntPtr native_json = JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/BoundingBox;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromLngLats' and count(parameter)=4 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double'] and parameter[4][@type='double']]"
		[global::Android.Runtime.Register ("fromLngLats", "(DDDD)Lcom/mapbox/geojson/BoundingBox;", "")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox FromLngLats (double west, double south, double east, double north)
		{
			// Same argument order as the four-value FromCoordinates. For example, FromLngLats(-10,
			// 40, 5, 50) puts -10 in slot 0, 40 in slot 1, 5 in slot 2 and 50 in slot 3.
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue (west);
			__args [1] = new JniArgumentValue (south);
			__args [2] = new JniArgumentValue (east);
			__args [3] = new JniArgumentValue (north);
			var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(DDDD)Lcom/mapbox/geojson/BoundingBox;", __args);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromLngLats' and count(parameter)=6 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double'] and parameter[4][@type='double'] and parameter[5][@type='double'] and parameter[6][@type='double']]"
		[global::Android.Runtime.Register ("fromLngLats", "(DDDDDD)Lcom/mapbox/geojson/BoundingBox;", "")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox FromLngLats (double west, double south, double southwestAltitude, double east, double north, double northEastAltitude)
		{
			// Altitude slots 2 and 5 follow each corner's latitude, as in the six-value
			// FromCoordinates.
			JniArgumentValue* __args = stackalloc JniArgumentValue [6];
			__args [0] = new JniArgumentValue (west);
			__args [1] = new JniArgumentValue (south);
			__args [2] = new JniArgumentValue (southwestAltitude);
			__args [3] = new JniArgumentValue (east);
			__args [4] = new JniArgumentValue (north);
			__args [5] = new JniArgumentValue (northEastAltitude);
			var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(DDDDDD)Lcom/mapbox/geojson/BoundingBox;", __args);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromPoints' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Point'] and parameter[2][@type='com.mapbox.geojson.Point']]"
		[global::Android.Runtime.Register ("fromPoints", "(Lcom/mapbox/geojson/Point;Lcom/mapbox/geojson/Point;)Lcom/mapbox/geojson/BoundingBox;", "")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox FromPoints (global::Com.Mapbox.Geojson.Point southwest, global::Com.Mapbox.Geojson.Point northeast)
		{
			// The points are passed by their existing handles, so no local reference is created
			// here and nothing needs deleting. A null point becomes IntPtr.Zero, a Java null.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((southwest == null) ? IntPtr.Zero : ((global::Java.Lang.Object) southwest).Handle);
				__args [1] = new JniArgumentValue ((northeast == null) ? IntPtr.Zero : ((global::Java.Lang.Object) northeast).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromPoints.(Lcom/mapbox/geojson/Point;Lcom/mapbox/geojson/Point;)Lcom/mapbox/geojson/BoundingBox;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// KeepAlive keeps both managed wrappers reachable until the call has returned, so
				// a finalizer cannot release a handle that Java is still reading.
				GC.KeepAlive (southwest);
				GC.KeepAlive (northeast);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='north' and count(parameter)=0]"
		[global::Android.Runtime.Register ("north", "()D", "")]
		public unsafe double North ()
		{
			// Reads the northern edge with the same nonvirtual dispatch as East.
			const string __id = "north.()D";
			
			double __rm = _members.InstanceMethods.InvokeNonvirtualDoubleMethod (__id, this, null);
			return __rm;
		}

		/// <summary>
		/// Cached delegate for the southwest callback, filled lazily by GetSouthwestHandler in the
		/// same way as cb_northeast.
		/// </summary>
		static Delegate cb_southwest;
#pragma warning disable 0169
		static Delegate GetSouthwestHandler ()
		{
			if (cb_southwest == null)
				cb_southwest = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Southwest);
			return cb_southwest;
		}

		/// <summary>
		/// Java's entry into the managed Southwest override; it mirrors n_Northeast, including the
		/// borrowed this reference and the new local reference it returns.
		/// </summary>
		static IntPtr n_Southwest (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.BoundingBox __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Southwest ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='south' and count(parameter)=0]"
		[global::Android.Runtime.Register ("south", "()D", "")]
		public unsafe double South ()
		{
			// Southern edge value, read from BoundingBox's own Java south().
			const string __id = "south.()D";
			
			double __rm = _members.InstanceMethods.InvokeNonvirtualDoubleMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='toJson' and count(parameter)=0]"
		[global::Android.Runtime.Register ("toJson", "()Ljava/lang/String;", "")]
		public unsafe string ToJson ()
		{
			// toJson has no registered handler, so ToJson cannot be overridden from managed code.
			const string __id = "toJson.()Ljava/lang/String;";
			
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			// GetString turns the Java string into a managed string and, with TransferLocalRef,
			// deletes the local reference.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='west' and count(parameter)=0]"
		[global::Android.Runtime.Register ("west", "()D", "")]
		public unsafe double West ()
		{
			// Western edge value, read the same way as East.
			const string __id = "west.()D";
			
			double __rm = _members.InstanceMethods.InvokeNonvirtualDoubleMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='northeast' and count(parameter)=0]"
		[global::Android.Runtime.Register ("northeast", "()Lcom/mapbox/geojson/Point;", "GetNortheastHandler")]
		public abstract global::Com.Mapbox.Geojson.Point Northeast ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='southwest' and count(parameter)=0]"
		[global::Android.Runtime.Register ("southwest", "()Lcom/mapbox/geojson/Point;", "GetSouthwestHandler")]
		public abstract global::Com.Mapbox.Geojson.Point Southwest ();

	}
}
