/*
 * Lets C# code create, read and serialize GeoJSON feature collections by calling the Java
 * FeatureCollection class through JNI. Every Java method is found by name and signature in one
 * static peer-member table, _members. The static factories turn managed arguments into JNI
 * references, call the Java static method, free any temporary references, and wrap the returned
 * reference as a managed object. In the other direction, each cb_ field, Get...Handler method and
 * n_ method lets Java call into a managed subclass's overrides. FeatureCollectionInvoker adds a
 * concrete subclass whose overrides call back into Java, so a Java instance can be wrapped even
 * though FeatureCollection is abstract.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/FeatureCollection", DoNotGenerateAcw=true)]
	public abstract class FeatureCollection : global::Java.Lang.Object, global::Com.Mapbox.Geojson.IGeoJson {
		/// <summary>
		/// Raw JNI handle of the Java class, read from _members; it is the same handle that
		/// ThresholdClass reports.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the Java.Lang.Object base the member table it uses to resolve method IDs for this
		/// class; the attributes only hide the property from the debugger and editor completion.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
		/// <summary>
		/// Together with ThresholdType, tells the base class which Java class and managed type this
		/// binding maps to, so calls made on further-derived managed types can be told apart from
		/// calls on this type.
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
		/// Wraps a Java object that already exists; transfer says whether this wrapper takes over
		/// the given reference (TransferLocalRef) or leaves it with the caller (DoNotTransfer).
		/// </summary>
		protected FeatureCollection (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Static table that every FeatureCollection wrapper shares, mapping the JNI class name to
		/// this managed type; all lookups below go through it, so the class name must match the
		/// Java class exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/FeatureCollection", typeof (FeatureCollection));

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public abstract global::Com.Mapbox.Geojson.BoundingBox Bbox ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='features' and count(parameter)=0]"
		[Register ("features", "()Ljava/util/List;", "GetFeaturesHandler")]
		public abstract global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Feature> Features ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public abstract string Type ();

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/constructor[@name='FeatureCollection' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe FeatureCollection () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already bound to this wrapper, so the
			// constructor returns instead of creating a second one that nothing would own.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniObjectReference o;
				// GetType() rather than the base type is passed so that a managed subclass is
				// created as its own registered Java type.
				o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// The handle is attached before FinishCreateInstance runs the Java constructor, so
				// any callback made during construction can find this managed peer;
				// TransferLocalRef lets SetHandle take over the local reference.
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-managed bbox callback; it stays null until
		/// GetBboxHandler first runs.
		/// </summary>
		static Delegate cb_bbox;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on Bbox; it builds the delegate around n_Bbox on the
		/// first call and returns the same delegate on later calls.
		/// </summary>
		static Delegate GetBboxHandler ()
		{
			if (cb_bbox == null)
				cb_bbox = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Bbox);
			return cb_bbox;
		}

		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			// Runs when Java calls bbox() on an object whose managed peer overrides Bbox;
			// DoNotTransfer is used because the reference still belongs to the Java caller.
			global::Com.Mapbox.Geojson.FeatureCollection __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The managed result becomes a new local reference, which JNI hands to the caller as
			// the return value.
			return JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the features callback, filled in lazily like cb_bbox.
		/// </summary>
		static Delegate cb_features;
#pragma warning disable 0169
		static Delegate GetFeaturesHandler ()
		{
			if (cb_features == null)
				cb_features = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Features);
			return cb_features;
		}

		static IntPtr n_Features (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.FeatureCollection __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The managed IList is converted into a Java java.util.List local reference before it
			// goes back to Java.
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Feature>.ToLocalJniHandle (__this.Features ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeature' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Feature']]"
		[Register ("fromFeature", "(Lcom/mapbox/geojson/Feature;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.FeatureCollection FromFeature (global::Com.Mapbox.Geojson.Feature feature)
		{
			try {
				// A single argument slot on the stack; it needs no heap allocation and goes away
				// when the call returns.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null feature is passed to Java as a null reference (IntPtr.Zero) rather than
				// failing here.
				__args [0] = new JniArgumentValue (feature == null ? IntPtr.Zero : ((global::Java.Lang.Object) feature).Handle);
				// The key joins the method name and its JNI signature, which picks this overload
				// out of the fromFeature variants.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromFeature.(Lcom/mapbox/geojson/Feature;)Lcom/mapbox/geojson/FeatureCollection;", __args);
				// TransferLocalRef gives the returned local reference to the new wrapper, which
				// from then on owns it and releases it.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps the managed feature reachable until the Java call has returned, so its
				// finalizer cannot release the handle while Java is still using it.
				global::System.GC.KeepAlive (feature);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeature' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Feature'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromFeature", "(Lcom/mapbox/geojson/Feature;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.FeatureCollection FromFeature (global::Com.Mapbox.Geojson.Feature feature, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (feature == null ? IntPtr.Zero : ((global::Java.Lang.Object) feature).Handle);
				// bbox follows the same null rule as feature, so either one or both may be null on
				// the Java side.
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromFeature.(Lcom/mapbox/geojson/Feature;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				global::System.GC.KeepAlive (feature);
				// Both arguments are kept alive for the whole Java call, for the same reason as in
				// the one-argument overload.
				global::System.GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeatures' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Feature[]']]"
		[Register ("fromFeatures", "([Lcom/mapbox/geojson/Feature;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.FeatureCollection FromFeatures (global::Com.Mapbox.Geojson.Feature[] features)
		{
			// Copies the managed array into a new Java Feature[] local reference; three features,
			// for example, become a three-element Java array of their handles.
			var __a0 = JNIEnv.NewArray (features);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (__a0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromFeatures.([Lcom/mapbox/geojson/Feature;)Lcom/mapbox/geojson/FeatureCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// After the call, the Java array's elements are copied back into the managed array
				// and the local reference is freed; nothing is copied back when no array was
				// passed.
				if (features != null) {
					JNIEnv.CopyArray (__a0, features);
					JNIEnv.DeleteLocalRef (__a0);
				}
				global::System.GC.KeepAlive (features);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeatures' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Feature[]'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromFeatures", "([Lcom/mapbox/geojson/Feature;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.FeatureCollection FromFeatures (global::Com.Mapbox.Geojson.Feature[] features, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			// Builds the Java array in the same way as the one-argument array overload, then adds
			// the optional bbox as the second argument.
			var __a0 = JNIEnv.NewArray (features);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (__a0);
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromFeatures.([Lcom/mapbox/geojson/Feature;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Copy-back and cleanup follow the same rule as above, and both managed arguments
				// stay alive until the call has returned.
				if (features != null) {
					JNIEnv.CopyArray (__a0, features);
					JNIEnv.DeleteLocalRef (__a0);
				}
				global::System.GC.KeepAlive (features);
				global::System.GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeatures' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Feature&gt;']]"
		[Register ("fromFeatures", "(Ljava/util/List;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.FeatureCollection FromFeatures (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Feature> features)
		{
			// Converts the managed list into a Java java.util.List local reference, which the
			// finally block deletes whether the Java call succeeds or throws.
			var __a0 = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Feature>.ToLocalJniHandle (features);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (__a0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromFeatures.(Ljava/util/List;)Lcom/mapbox/geojson/FeatureCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (__a0);
				global::System.GC.KeepAlive (features);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeatures' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Feature&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromFeatures", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.FeatureCollection FromFeatures (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Feature> features, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			// Same list conversion as the single-argument overload, with bbox added as a second
			// argument that may be null.
			var __a0 = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Feature>.ToLocalJniHandle (features);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (__a0);
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromFeatures.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// The temporary list reference is freed before the managed objects are released to
				// the collector.
				JNIEnv.DeleteLocalRef (__a0);
				global::System.GC.KeepAlive (features);
				global::System.GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public static unsafe global::Com.Mapbox.Geojson.FeatureCollection FromJson (string json)
		{
			// Copies the managed string into a new Java string local reference, which is freed in
			// finally even if parsing in Java throws.
			var __a0 = JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (__a0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/FeatureCollection;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (__a0);
			}
		}

		/// <summary>
		/// Cached delegate for the toJson callback, created on first request by GetToJsonHandler.
		/// </summary>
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
			global::Com.Mapbox.Geojson.FeatureCollection __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The managed ToJson result is copied into a new Java string that is returned to the
			// Java caller.
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public virtual unsafe string ToJson ()
		{
			// InvokeVirtualObjectMethod uses Java's virtual dispatch, so an override in a Java
			// subclass is honoured; GetString converts the result and, under TransferLocalRef,
			// frees the local reference.
			return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("toJson.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the type callback, created in the same lazy way as the other
		/// handlers.
		/// </summary>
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
			global::Com.Mapbox.Geojson.FeatureCollection __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns the managed Type override's string to Java as a new Java string.
			return JNIEnv.NewString (__this.Type ());
		}
#pragma warning restore 0169

	}

	/// <summary>
	/// Concrete subclass registered under the same Java class name; DoNotGenerateAcw maps it onto
	/// the existing Java class instead of a new one, and its overrides call the Java methods
	/// through JNI.
	/// </summary>
	[global::Android.Runtime.Register ("com/mapbox/geojson/FeatureCollection", DoNotGenerateAcw=true)]
	internal class FeatureCollectionInvoker : global::Com.Mapbox.Geojson.FeatureCollection {
		public FeatureCollectionInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Member table of the invoker's own, keyed to the invoker type; ThresholdClass is
		/// inherited, so only JniPeerMembers and ThresholdType are overridden.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/FeatureCollection", typeof (FeatureCollectionInvoker));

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

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public override unsafe global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			// InvokeAbstractObjectMethod calls the Java implementation of bbox, and the
			// BoundingBox wrapper takes ownership of the returned local reference.
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (_members.InstanceMethods.InvokeAbstractObjectMethod ("bbox.()Lcom/mapbox/geojson/BoundingBox;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='features' and count(parameter)=0]"
		[Register ("features", "()Ljava/util/List;", "GetFeaturesHandler")]
		public override unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Feature> Features ()
		{
			// The returned Java list is wrapped as an IList through JavaList, which takes over the
			// local reference.
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Feature>.FromJniHandle (_members.InstanceMethods.InvokeAbstractObjectMethod ("features.()Ljava/util/List;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public override unsafe string Type ()
		{
			// Calls Java's type() and converts the result with GetString, which also frees the
			// local reference.
			return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod ("type.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
