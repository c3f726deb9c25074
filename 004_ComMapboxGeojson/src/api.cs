/*
 * Exposes the Java GeoJSON classes Point and LineString to .NET through JNI. Each class keeps one
 * static peer-members table, keyed by its Java class name, through which constructors, static
 * factories and instance methods look up method ids and call into Java; Java results come back as
 * local references that the wrappers take over or convert and release. In the other direction,
 * Register attributes name handler methods that lazily build cached delegates over the n_
 * callbacks, which find the managed object for a Java this, call its managed member and turn the
 * result into a JNI value. Object arguments are kept reachable with GC.KeepAlive until the Java
 * call returns.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Collections.Generic;

namespace Com.Mapbox.Geojson {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/Point", DoNotGenerateAcw=true)]
	public abstract class Point : global::Java.Lang.Object, global::Com.Mapbox.Geojson.IGeometry, global::Com.Mapbox.Geojson.IGeoJson {
		/// <summary>
		/// Shared by all instances and static calls of Point: it binds the Java class
		/// com/mapbox/geojson/Point to this managed type and resolves method ids from the
		/// "name.signature" keys used below.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/Point", typeof (Point));

		/// <summary>
		/// Raw JNI handle of the Java class, read from the shared peer-members table on each
		/// access.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Gives the runtime the shared table; the attributes hide this member and the two
		/// threshold members from the debugger and from editor completion.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Java class and managed type the runtime treats as this binding's level in the class
		/// hierarchy; both come from the same table as class_ref.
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
		/// given JNI reference, so a caller passing TransferLocalRef must not delete that reference
		/// itself.
		/// </summary>
		protected Point (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/constructor[@name='Point' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe Point () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passes a null handle; a nonzero Handle here means a Java object is
			// already bound to this wrapper, so creating a second one is skipped.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			try {
				// Uses the runtime type rather than Point, so a managed subclass has its own Java
				// counterpart instantiated through the no-argument constructor "()V".
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
				// Adopts the new local reference before FinishCreateInstance runs, so that step
				// sees a wrapper that already holds its handle.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Delegate caches, one per overridable Java method; each is filled on first request by its
		/// matching Get...Handler below and reused afterwards.
		/// </summary>
		static Delegate cb_hasAltitude;
		static Delegate cb_altitude;
		static Delegate cb_bbox;
		static Delegate cb_coordinates;
		static Delegate cb_latitude;
		static Delegate cb_longitude;
		static Delegate cb_toJson;
		static Delegate cb_type;
		/// <summary>
		/// Calls Java hasAltitude() through virtual dispatch; the Register attribute on the getter
		/// points Java at GetHasAltitudeHandler, so a managed override can answer calls that start
		/// in Java.
		/// </summary>
		public virtual unsafe bool HasAltitude {
			[Register ("hasAltitude", "()Z", "GetHasAltitudeHandler")]
			get {
				const string __id = "hasAltitude.()Z";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		/// <summary>
		/// The key "altitude.()D" joins the Java method name to its JNI signature: no arguments and
		/// a double result.
		/// </summary>
		[Register ("altitude", "()D", "GetAltitudeHandler")]
		public virtual unsafe double Altitude ()
		{
			const string __id = "altitude.()D";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualDoubleMethod (__id, this, null);
				return __rm;
			} finally {
			}
		}

		/// <summary>
		/// No managed body: a concrete subclass supplies it, and Java calls to bbox() reach that
		/// override through GetBboxHandler and n_Bbox.
		/// </summary>
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public abstract global::Com.Mapbox.Geojson.BoundingBox Bbox ();

		/// <summary>
		/// The Java signature returns a raw java.util.List; here it is typed as a list of boxed
		/// Java doubles, which n_Coordinates turns back into a Java list.
		/// </summary>
		[Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public abstract global::System.Collections.Generic.IList<global::Java.Lang.Double> Coordinates ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/Point;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Point FromJson (string json)
		{
			// Creates a Java string as a local reference for the argument; the finally block
			// deletes it even if the Java call throws.
			IntPtr native_json = JNIEnv.NewString (json);
			try {
				// The argument array lives on the stack only for this call, which suffices because
				// InvokeObjectMethod reads it before returning.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/Point;", __args);
				// GetObject takes over the returned local reference, so it is not deleted here.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='fromLngLat' and count(parameter)=2 and parameter[1][@type='double'] and parameter[2][@type='double']]"
		[Register ("fromLngLat", "(DD)Lcom/mapbox/geojson/Point;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Point FromLngLat (double longitude, double latitude)
		{
			// Slots follow the (DD) signature order: FromLngLat(13.4, 52.5) puts 13.4 in slot 0 as
			// longitude and 52.5 in slot 1 as latitude; swapping the lines would swap the
			// coordinates on the Java side.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (longitude);
			__args [1] = new JniArgumentValue (latitude);
			// Static calls go through StaticMethods with the full key; the fromLngLat overloads
			// differ only in the signature part of that key.
			var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLat.(DD)Lcom/mapbox/geojson/Point;", __args);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='fromLngLat' and count(parameter)=3 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromLngLat", "(DDLcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Point;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Point FromLngLat (double longitude, double latitude, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (longitude);
				__args [1] = new JniArgumentValue (latitude);
				// A null bbox is sent as a null JNI reference; the cast to object makes the null
				// test a plain reference comparison.
				__args [2] = new JniArgumentValue ((object) bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLat.(DDLcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Point;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the managed bbox wrapper reachable until the Java call has returned, so
				// its handle is not released while Java is still using it.
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='fromLngLat' and count(parameter)=3 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double']]"
		[Register ("fromLngLat", "(DDD)Lcom/mapbox/geojson/Point;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Point FromLngLat (double longitude, double latitude, double altitude)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (longitude);
			__args [1] = new JniArgumentValue (latitude);
			// Altitude takes the third slot, matching the (DDD) signature; no object arguments, so
			// there is no try/finally.
			__args [2] = new JniArgumentValue (altitude);
			var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLat.(DDD)Lcom/mapbox/geojson/Point;", __args);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='fromLngLat' and count(parameter)=4 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double'] and parameter[4][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromLngLat", "(DDDLcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Point;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Point FromLngLat (double longitude, double latitude, double altitude, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (longitude);
				__args [1] = new JniArgumentValue (latitude);
				__args [2] = new JniArgumentValue (altitude);
				// The bounding box follows the three doubles, as the (DDDL...;) signature
				// requires; null again becomes a null reference.
				__args [3] = new JniArgumentValue ((object) bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLat.(DDDLcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Point;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (bbox);
			}
		}

		/// <summary>
		/// Latitude and Longitude each read one double from Java through their own "name.()D" key;
		/// neither stores the value, so each call crosses into Java.
		/// </summary>
		[Register ("latitude", "()D", "GetLatitudeHandler")]
		public virtual unsafe double Latitude ()
		{
			const string __id = "latitude.()D";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualDoubleMethod (__id, this, null);
				return __rm;
			} finally {
			}
		}

		[Register ("longitude", "()D", "GetLongitudeHandler")]
		public virtual unsafe double Longitude ()
		{
			const string __id = "longitude.()D";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualDoubleMethod (__id, this, null);
				return __rm;
			} finally {
			}
		}

		[Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public virtual unsafe string ToJson ()
		{
			const string __id = "toJson.()Ljava/lang/String;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString copies the returned Java string into a .NET string and, under
				// TransferLocalRef, releases the local reference as part of that conversion.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Abstract like Bbox: a subclass supplies the type name, which n_Type hands to Java as a
		/// new Java string.
		/// </summary>
		[Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public abstract string Type ();

		static Delegate GetHasAltitudeHandler ()
		{
			// Builds the delegate only while cb_hasAltitude is null and returns the cached one
			// afterwards; the cast fixes the delegate type to match n_HasAltitude's parameters and
			// bool result.
			if (cb_hasAltitude == null)
				cb_hasAltitude = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_HasAltitude);
			return cb_hasAltitude;
		}

		static bool n_HasAltitude (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed Point that wraps native__this without taking ownership of the
			// caller's reference (DoNotTransfer), then reads the managed HasAltitude, which a
			// subclass may override.
			global::Com.Mapbox.Geojson.Point __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasAltitude;
		}

		static Delegate GetAltitudeHandler ()
		{
			if (cb_altitude == null)
				cb_altitude = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_D) n_Altitude);
			return cb_altitude;
		}

		static double n_Altitude (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Point __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same lookup as n_HasAltitude; the double result goes back to Java unchanged.
			return __this.Altitude ();
		}

		static Delegate GetBboxHandler ()
		{
			if (cb_bbox == null)
				cb_bbox = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Bbox);
			return cb_bbox;
		}

		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Point __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Turns the managed BoundingBox result into a new local JNI reference that becomes the
			// Java return value.
			return JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}

		static Delegate GetCoordinatesHandler ()
		{
			if (cb_coordinates == null)
				cb_coordinates = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Coordinates);
			return cb_coordinates;
		}

		static IntPtr n_Coordinates (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Point __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed list into a Java list and hands back a local reference to it as
			// the Java return value.
			return Android.Runtime.JavaList<global::Java.Lang.Double>.ToLocalJniHandle (__this.Coordinates ());
		}

		static Delegate GetLatitudeHandler ()
		{
			if (cb_latitude == null)
				cb_latitude = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_D) n_Latitude);
			return cb_latitude;
		}

		static double n_Latitude (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Point __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Latitude ();
		}

		static Delegate GetLongitudeHandler ()
		{
			if (cb_longitude == null)
				cb_longitude = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_D) n_Longitude);
			return cb_longitude;
		}

		static double n_Longitude (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Point __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Longitude ();
		}

		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ToJson);
			return cb_toJson;
		}

		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Point __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the managed string from ToJson into a new Java string whose local reference
			// is returned to Java.
			return JNIEnv.NewString (__this.ToJson ());
		}

		static Delegate GetTypeHandler ()
		{
			if (cb_type == null)
				cb_type = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Type);
			return cb_type;
		}

		static IntPtr n_Type (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Point __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Type result is copied into a new Java string in the same way as ToJson.
			return JNIEnv.NewString (__this.Type ());
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='LineString']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/LineString", DoNotGenerateAcw=true)]
	public abstract class LineString : global::Java.Lang.Object, global::Com.Mapbox.Geojson.IGeometry, global::Com.Mapbox.Geojson.IGeoJson {
		/// <summary>
		/// Same pattern as Point but bound to com/mapbox/geojson/LineString; the two tables are
		/// separate, so keys and method ids here refer only to LineString.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/LineString", typeof (LineString));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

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

		protected LineString (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='LineString']/constructor[@name='LineString' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe LineString () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// As in Point, an existing handle means the Java object is already bound, so
			// construction stops here.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			try {
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Caches for the five overridable LineString methods, each filled once by its
		/// Get...Handler and then reused.
		/// </summary>
		static Delegate cb_bbox;
		static Delegate cb_coordinates;
		static Delegate cb_toJson;
		static Delegate cb_toPolyline_I;
		static Delegate cb_type;
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public abstract global::Com.Mapbox.Geojson.BoundingBox Bbox ();

		/// <summary>
		/// Coordinates are Point wrappers rather than doubles; a managed override's list is
		/// converted back into a Java list by n_Coordinates.
		/// </summary>
		[Register ("coordinates", "()Ljava/util/List;", "GetCoordinatesHandler")]
		public abstract global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> Coordinates ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='LineString']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/LineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.LineString FromJson (string json)
		{
			// As in Point.FromJson, the temporary Java string is freed in finally, while the
			// returned LineString reference is taken over by the wrapper.
			IntPtr native_json = JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/LineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='LineString']/method[@name='fromLngLats' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.MultiPoint']]"
		[Register ("fromLngLats", "(Lcom/mapbox/geojson/MultiPoint;)Lcom/mapbox/geojson/LineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.LineString FromLngLats (global::Com.Mapbox.Geojson.MultiPoint multiPoint)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null multiPoint is passed to Java as a null reference.
				__args [0] = new JniArgumentValue ((object) multiPoint == null ? IntPtr.Zero : ((global::Java.Lang.Object) multiPoint).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Lcom/mapbox/geojson/MultiPoint;)Lcom/mapbox/geojson/LineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the wrapper reachable past the Java call so its handle stays valid while
				// Java reads it.
				GC.KeepAlive (multiPoint);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='LineString']/method[@name='fromLngLats' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.MultiPoint'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromLngLats", "(Lcom/mapbox/geojson/MultiPoint;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/LineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.LineString FromLngLats (global::Com.Mapbox.Geojson.MultiPoint multiPoint, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Both object arguments are converted the same way and in signature order: the
				// MultiPoint first, then the bounding box.
				__args [0] = new JniArgumentValue ((object) multiPoint == null ? IntPtr.Zero : ((global::Java.Lang.Object) multiPoint).Handle);
				__args [1] = new JniArgumentValue ((object) bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Lcom/mapbox/geojson/MultiPoint;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/LineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (multiPoint);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='LineString']/method[@name='fromLngLats' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Point&gt;']]"
		[Register ("fromLngLats", "(Ljava/util/List;)Lcom/mapbox/geojson/LineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.LineString FromLngLats (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> points)
		{
			// Builds a Java list from the managed points as a local reference, which the finally
			// block deletes after the call.
			IntPtr native_points = Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_points);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/LineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Releases the list reference made above, then keeps points reachable until the
				// call and that cleanup are done.
				JNIEnv.DeleteLocalRef (native_points);
				GC.KeepAlive (points);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='LineString']/method[@name='fromLngLats' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Point&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromLngLats", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/LineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.LineString FromLngLats (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point> points, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			IntPtr native_points = Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_points);
				// Slot 0 holds the Java list and slot 1 the bounding box or a null reference,
				// matching (Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;).
				__args [1] = new JniArgumentValue ((object) bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromLngLats.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/LineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_points);
				GC.KeepAlive (points);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='LineString']/method[@name='fromPolyline' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("fromPolyline", "(Ljava/lang/String;I)Lcom/mapbox/geojson/LineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.LineString FromPolyline (string polyline, int precision)
		{
			// The polyline text becomes a temporary Java string freed in finally; precision is
			// passed as a JNI int in slot 1, matching the (Ljava/lang/String;I) signature.
			IntPtr native_polyline = JNIEnv.NewString (polyline);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_polyline);
				__args [1] = new JniArgumentValue (precision);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromPolyline.(Ljava/lang/String;I)Lcom/mapbox/geojson/LineString;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_polyline);
			}
		}

		[Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public virtual unsafe string ToJson ()
		{
			const string __id = "toJson.()Ljava/lang/String;";
			try {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Converts and releases the returned Java string the same way as Point.ToJson.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		[Register ("toPolyline", "(I)Ljava/lang/String;", "GetToPolyline_IHandler")]
		public virtual unsafe string ToPolyline (int precision)
		{
			const string __id = "toPolyline.(I)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Precision fills the single argument slot, matching the (I) signature; unlike the
				// other instance calls here, an argument array is passed instead of null.
				__args [0] = new JniArgumentValue (precision);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		[Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public abstract string Type ();

		static Delegate GetBboxHandler ()
		{
			if (cb_bbox == null)
				cb_bbox = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Bbox);
			return cb_bbox;
		}

		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.LineString __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the managed override's BoundingBox as a new local reference for Java.
			return JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}

		static Delegate GetCoordinatesHandler ()
		{
			if (cb_coordinates == null)
				cb_coordinates = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Coordinates);
			return cb_coordinates;
		}

		static IntPtr n_Coordinates (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.LineString __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed Point list into a Java list reference for the Java caller.
			return Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (__this.Coordinates ());
		}

		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ToJson);
			return cb_toJson;
		}

		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.LineString __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ToJson ());
		}

		static Delegate GetToPolyline_IHandler ()
		{
			// Same lazy caching as the other handlers; the delegate type here matches
			// n_ToPolyline_I, which takes an extra int.
			if (cb_toPolyline_I == null)
				cb_toPolyline_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_ToPolyline_I);
			return cb_toPolyline_I;
		}

		static IntPtr n_ToPolyline_I (IntPtr jnienv, IntPtr native__this, int precision)
		{
			// Passes the int from Java unchanged to the managed ToPolyline, then returns its
			// string as a new Java string.
			global::Com.Mapbox.Geojson.LineString __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ToPolyline (precision));
		}

		static Delegate GetTypeHandler ()
		{
			if (cb_type == null)
				cb_type = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Type);
			return cb_type;
		}

		static IntPtr n_Type (IntPtr jnienv, IntPtr native__this)
		{
			// Copies the managed type name into a new Java string returned to Java, as
			// Point.n_Type does.
			global::Com.Mapbox.Geojson.LineString __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Type ());
		}
	}
}
