/*
 * Lets .NET code use a Java GeoJSON Feature object, and lets Java call back into .NET subclasses
 * of it. Outgoing calls turn .NET strings and peers into JNI argument arrays, invoke the Java
 * method through the shared static `_members` table, then wrap the returned local reference and
 * release any temporary references. Incoming calls arrive at the static n_* methods, which Java
 * reaches through delegates that the Get*Handler methods named in the Register attributes create
 * on first use. Each n_* method finds the managed peer for the Java `this`, converts the
 * arguments, and dispatches to the virtual or abstract .NET member, so managed overrides run. The
 * static factory methods name no handler, so they are outgoing-only.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/Feature", DoNotGenerateAcw=true)]
	public abstract class Feature : global::Java.Lang.Object, global::Com.Mapbox.Geojson.IGeoJson {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='bbox' and count(parameter)=0]"
		[global::Android.Runtime.Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler")]
		public abstract global::Com.Mapbox.Geojson.BoundingBox Bbox ();
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='geometry' and count(parameter)=0]"
		[global::Android.Runtime.Register ("geometry", "()Lcom/mapbox/geojson/Geometry;", "GetGeometryHandler")]
		public abstract global::Com.Mapbox.Geojson.IGeometry Geometry ();
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='id' and count(parameter)=0]"
		[global::Android.Runtime.Register ("id", "()Ljava/lang/String;", "GetIdHandler")]
		public abstract string? Id ();
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='type' and count(parameter)=0]"
		[global::Android.Runtime.Register ("type", "()Ljava/lang/String;", "GetTypeHandler")]
		public abstract string Type ();

		/// <summary>
		/// Per-class JNI lookup table that caches the Java class and method IDs. Every invocation
		/// in this class goes through it, so its class name must match the one in the Register
		/// attribute on the class.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/mapbox/geojson/Feature", typeof (Feature));
		/// <summary>
		/// Raw JNI class handle, read from the same `_members` table. `new` hides the base class's
		/// member of the same name.
		/// </summary>
		internal static new global::System.IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Java.Lang.Object machinery this class's lookup table instead of the base
		/// one, so base operations resolve against the Feature class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Gives the base runtime this class's Java class handle and managed type, which it uses to
		/// tell an exact Feature from a managed subclass.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed counterpart of ThresholdClass, taken from the same `_members` table so the two
		/// stay consistent.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists. `transfer` says whether this wrapper takes over
		/// the incoming reference or leaves it with the caller.
		/// </summary>
		protected Feature (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/constructor[@name='Feature' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe Feature () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the Java peer already exists, for example when the runtime
			// activates this object for a Java-created instance. Creating a second Java object
			// here would orphan that peer.
			if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
				return;

			// Passes the runtime type, not typeof(Feature), so a managed subclass gets its own
			// Java type allocated.
			global::Java.Interop.JniObjectReference native__this = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
			// The handle must be set before FinishCreateInstance, which runs the Java constructor
			// against `this`. TransferLocalRef lets the wrapper take over the local reference
			// returned by the allocation.
			SetHandle (native__this.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the parameterless Java constructor on the object just allocated, which
			// completes the two-step creation.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate. It stays null until Java first asks for the handler, and is
		/// then reused for every later registration.
		/// </summary>
		static Delegate? cb_addBooleanProperty_Ljava_lang_String_Ljava_lang_Boolean_;
#pragma warning disable 0169
		/// <summary>
		/// Java looks up this handler by the name given in the Register attribute on
		/// AddBooleanProperty. The `_JniMarshal_PPLL_V` cast fixes the native shape: env, this, two
		/// object references, void return.
		/// </summary>
		static Delegate GetAddBooleanProperty_Ljava_lang_String_Ljava_lang_Boolean_Handler ()
		{
			if (cb_addBooleanProperty_Ljava_lang_String_Ljava_lang_Boolean_ == null)
				cb_addBooleanProperty_Ljava_lang_String_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_AddBooleanProperty_Ljava_lang_String_Ljava_lang_Boolean_);
			return cb_addBooleanProperty_Ljava_lang_String_Ljava_lang_Boolean_;
		}

		/// <summary>
		/// Entry point when Java calls addBooleanProperty on an object backed by a .NET subclass.
		/// DoNotTransfer is used because the incoming references belong to the JNI call frame, not
		/// to the new wrappers.
		/// </summary>
		static void n_AddBooleanProperty_Ljava_lang_String_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, IntPtr native_value)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? key = Android.Runtime.JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Boolean? value = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_value, JniHandleOwnership.DoNotTransfer);
			// Dispatches through the virtual method, so a managed override receives the call.
			__this.AddBooleanProperty (key, value);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='addBooleanProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Boolean']]"
		[global::Android.Runtime.Register ("addBooleanProperty", "(Ljava/lang/String;Ljava/lang/Boolean;)V", "GetAddBooleanProperty_Ljava_lang_String_Ljava_lang_Boolean_Handler")]
		public virtual unsafe void AddBooleanProperty (string? key, global::Java.Lang.Boolean? value)
		{
			// Creates a Java string local reference for the key. The finally block deletes it even
			// if the Java call throws.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				// Two stack-allocated slots, in the same order as the parameters in the JNI
				// signature string.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				// A null value is passed as a zero handle, which Java sees as null.
				__args [1] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				// The method is resolved by the name-and-signature string, so the string must
				// match the Java declaration exactly.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("addBooleanProperty.(Ljava/lang/String;Ljava/lang/Boolean;)V", this, __args);
			} finally {
				// Deleting the local reference keeps repeated calls from filling the JNI local
				// reference table.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
				// Keeps the value wrapper reachable until the Java call has returned, so its
				// handle cannot be released while Java is using it.
				global::System.GC.KeepAlive (value);
			}
		}

		/// <summary>
		/// Cached delegate for the addCharacterProperty callback. It is built on the first request,
		/// as in the other handlers.
		/// </summary>
		static Delegate? cb_addCharacterProperty_Ljava_lang_String_Ljava_lang_Character_;
#pragma warning disable 0169
		/// <summary>
		/// The Java side finds this method through the connector name in the Register attribute on
		/// AddCharacterProperty.
		/// </summary>
		static Delegate GetAddCharacterProperty_Ljava_lang_String_Ljava_lang_Character_Handler ()
		{
			if (cb_addCharacterProperty_Ljava_lang_String_Ljava_lang_Character_ == null)
				cb_addCharacterProperty_Ljava_lang_String_Ljava_lang_Character_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_AddCharacterProperty_Ljava_lang_String_Ljava_lang_Character_);
			return cb_addCharacterProperty_Ljava_lang_String_Ljava_lang_Character_;
		}

		/// <summary>
		/// Java-to-.NET bridge for addCharacterProperty. It wraps the Character reference without
		/// taking ownership and forwards the call to the virtual method.
		/// </summary>
		static void n_AddCharacterProperty_Ljava_lang_String_Ljava_lang_Character_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, IntPtr native_value)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? key = Android.Runtime.JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Character? value = global::Java.Lang.Object.GetObject<global::Java.Lang.Character> (native_value, JniHandleOwnership.DoNotTransfer);
			__this.AddCharacterProperty (key, value);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='addCharacterProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Character']]"
		[global::Android.Runtime.Register ("addCharacterProperty", "(Ljava/lang/String;Ljava/lang/Character;)V", "GetAddCharacterProperty_Ljava_lang_String_Ljava_lang_Character_Handler")]
		public virtual unsafe void AddCharacterProperty (string? key, global::Java.Lang.Character? value)
		{
			// The key string is the only temporary reference this method creates. The caller's
			// Character wrapper already owns its own handle.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				// A null Character becomes a Java null reference.
				__args [1] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				// Virtual Java invocation, chosen by the exact JNI name and signature.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("addCharacterProperty.(Ljava/lang/String;Ljava/lang/Character;)V", this, __args);
			} finally {
				// Releases the key, then keeps the Character wrapper alive until this point, the
				// same pattern as the Boolean variant.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
				global::System.GC.KeepAlive (value);
			}
		}

		/// <summary>
		/// Delegate cache for the addNumberProperty callback.
		/// </summary>
		static Delegate? cb_addNumberProperty_Ljava_lang_String_Ljava_lang_Number_;
#pragma warning disable 0169
		/// <summary>
		/// Creates the addNumberProperty callback with the same four-argument, void-return native
		/// shape as the other add methods.
		/// </summary>
		static Delegate GetAddNumberProperty_Ljava_lang_String_Ljava_lang_Number_Handler ()
		{
			if (cb_addNumberProperty_Ljava_lang_String_Ljava_lang_Number_ == null)
				cb_addNumberProperty_Ljava_lang_String_Ljava_lang_Number_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_AddNumberProperty_Ljava_lang_String_Ljava_lang_Number_);
			return cb_addNumberProperty_Ljava_lang_String_Ljava_lang_Number_;
		}

		/// <summary>
		/// Wraps the incoming Number reference as a Java.Lang.Number peer, so any Java numeric
		/// subclass passes through unchanged.
		/// </summary>
		static void n_AddNumberProperty_Ljava_lang_String_Ljava_lang_Number_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, IntPtr native_value)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? key = Android.Runtime.JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Number? value = global::Java.Lang.Object.GetObject<global::Java.Lang.Number> (native_value, JniHandleOwnership.DoNotTransfer);
			// Forwards to the virtual method, so a managed override sees the call.
			__this.AddNumberProperty (key, value);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='addNumberProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Number']]"
		[global::Android.Runtime.Register ("addNumberProperty", "(Ljava/lang/String;Ljava/lang/Number;)V", "GetAddNumberProperty_Ljava_lang_String_Ljava_lang_Number_Handler")]
		public virtual unsafe void AddNumberProperty (string? key, global::Java.Lang.Number? value)
		{
			// Converts the key to a Java string, which the finally block frees.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				// A null Number becomes a zero handle, otherwise the wrapper's existing handle is
				// passed.
				__args [1] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				// Calls the Java addNumberProperty method with the key and value.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("addNumberProperty.(Ljava/lang/String;Ljava/lang/Number;)V", this, __args);
			} finally {
				// Frees the key reference and keeps the Number wrapper alive across the call.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
				global::System.GC.KeepAlive (value);
			}
		}

		/// <summary>
		/// Delegate cache for the addStringProperty callback.
		/// </summary>
		static Delegate? cb_addStringProperty_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector named by the Register attribute on AddStringProperty, used when Java needs the
		/// managed override.
		/// </summary>
		static Delegate GetAddStringProperty_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_addStringProperty_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_addStringProperty_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_AddStringProperty_Ljava_lang_String_Ljava_lang_String_);
			return cb_addStringProperty_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Both arguments are strings, so each is copied into a .NET string with GetString rather
		/// than wrapped as a peer.
		/// </summary>
		static void n_AddStringProperty_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, IntPtr native_value)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? key = Android.Runtime.JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			string? value = Android.Runtime.JNIEnv.GetString (native_value, JniHandleOwnership.DoNotTransfer);
			// Forwards both converted strings to the virtual method.
			__this.AddStringProperty (key, value);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='addStringProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("addStringProperty", "(Ljava/lang/String;Ljava/lang/String;)V", "GetAddStringProperty_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void AddStringProperty (string? key, string? value)
		{
			// Unlike the other add methods, the value is also a string, so two temporary Java
			// strings are created here and both are deleted in finally.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			IntPtr native_value = Android.Runtime.JNIEnv.NewString (value);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (native_value);
				// Both temporary string references are passed in parameter order: key, then value.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("addStringProperty.(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
			} finally {
				// Each string created above is deleted. No KeepAlive is needed because no managed
				// wrapper's handle is passed.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
			}
		}

		/// <summary>
		/// Delegate cache for the abstract Bbox member, which only managed subclasses can
		/// implement.
		/// </summary>
		static Delegate? cb_bbox;
#pragma warning disable 0169
		/// <summary>
		/// The `_JniMarshal_PP_L` cast means no arguments beyond env and this, and an object
		/// reference returned.
		/// </summary>
		static Delegate GetBboxHandler ()
		{
			if (cb_bbox == null)
				cb_bbox = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Bbox);
			return cb_bbox;
		}

		/// <summary>
		/// Lets Java obtain the bounding box from a managed subclass's Bbox implementation.
		/// </summary>
		static IntPtr n_Bbox (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// ToLocalJniHandle returns a fresh local reference to the managed result's Java
			// object, which Java then owns for the rest of the call.
			return JNIEnv.ToLocalJniHandle (__this.Bbox ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='fromGeometry' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Geometry']]"
		[global::Android.Runtime.Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;)Lcom/mapbox/geojson/Feature;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Feature FromGeometry (global::Com.Mapbox.Geojson.IGeometry? geometry)
		{
			// Static factory with an empty connector in its Register attribute, so it cannot be
			// overridden from .NET and has no n_* bridge.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The geometry must be backed by a Java.Lang.Object, or the cast throws
				// InvalidCastException. A null geometry is sent as Java null.
				__args [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				// Static invocation: there is no `this`, only the argument array.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromGeometry.(Lcom/mapbox/geojson/Geometry;)Lcom/mapbox/geojson/Feature;", __args);
				// TransferLocalRef makes the returned wrapper own the Java result's local
				// reference. The `!` asserts that Java returned a Feature.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps the geometry wrapper alive until the Java factory has returned.
				global::System.GC.KeepAlive (geometry);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='fromGeometry' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Geometry'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[global::Android.Runtime.Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Feature FromGeometry (global::Com.Mapbox.Geojson.IGeometry? geometry, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			// Same as the one-argument factory, with a bounding box added as the second JNI
			// argument.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				// A null bbox becomes a Java null, under the same rule as the geometry argument.
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;", __args);
				// The new Feature wrapper takes over the returned reference.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Both argument wrappers are kept alive until after the call, because their
				// handles were passed by value.
				global::System.GC.KeepAlive (geometry);
				global::System.GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/Feature;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Feature FromJson (string? json)
		{
			// The JSON text is copied into a Java string, and parsing happens on the Java side.
			IntPtr native_json = Android.Runtime.JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/Feature;", __args);
				// The result is wrapped as a Feature and owns the returned reference. The `!`
				// asserts that Java returned an object.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// The temporary JSON string is deleted whether parsing succeeds or throws.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_json);
			}
		}

		/// <summary>
		/// Delegate cache for the abstract Geometry member.
		/// </summary>
		static Delegate? cb_geometry;
#pragma warning disable 0169
		/// <summary>
		/// Builds the geometry callback with the same no-argument, object-returning shape as Bbox.
		/// </summary>
		static Delegate GetGeometryHandler ()
		{
			if (cb_geometry == null)
				cb_geometry = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Geometry);
			return cb_geometry;
		}

		/// <summary>
		/// Lets Java read the geometry from a managed subclass.
		/// </summary>
		static IntPtr n_Geometry (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The geometry is cast through IGeometry's Java object, and the caller receives a new
			// local reference.
			return JNIEnv.ToLocalJniHandle (__this.Geometry ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getBooleanProperty callback.
		/// </summary>
		static Delegate? cb_getBooleanProperty_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// The `_JniMarshal_PPL_L` shape is one object argument plus an object result.
		/// </summary>
		static Delegate GetGetBooleanProperty_Ljava_lang_String_Handler ()
		{
			if (cb_getBooleanProperty_Ljava_lang_String_ == null)
				cb_getBooleanProperty_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetBooleanProperty_Ljava_lang_String_);
			return cb_getBooleanProperty_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java key to a .NET string, then returns the managed result as a new local
		/// reference.
		/// </summary>
		static IntPtr n_GetBooleanProperty_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? key = Android.Runtime.JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetBooleanProperty (key));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='getBooleanProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getBooleanProperty", "(Ljava/lang/String;)Ljava/lang/Boolean;", "GetGetBooleanProperty_Ljava_lang_String_Handler")]
		public virtual unsafe global::Java.Lang.Boolean? GetBooleanProperty (string? key)
		{
			// Key conversion with deletion in finally. The pattern is shared by all the single-key
			// lookups below.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_key);
				// Object-returning virtual call that yields a raw reference to wrap.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getBooleanProperty.(Ljava/lang/String;)Ljava/lang/Boolean;", this, __args);
				// There is no `!` here: a null Java result gives a null Boolean, so callers must
				// handle missing or null properties.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for the getCharacterProperty callback.
		/// </summary>
		static Delegate? cb_getCharacterProperty_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for GetCharacterProperty, with the same shape as the Boolean lookup.
		/// </summary>
		static Delegate GetGetCharacterProperty_Ljava_lang_String_Handler ()
		{
			if (cb_getCharacterProperty_Ljava_lang_String_ == null)
				cb_getCharacterProperty_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetCharacterProperty_Ljava_lang_String_);
			return cb_getCharacterProperty_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-.NET bridge that turns the managed Character result back into a JNI local
		/// reference.
		/// </summary>
		static IntPtr n_GetCharacterProperty_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? key = Android.Runtime.JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetCharacterProperty (key));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='getCharacterProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getCharacterProperty", "(Ljava/lang/String;)Ljava/lang/Character;", "GetGetCharacterProperty_Ljava_lang_String_Handler")]
		public virtual unsafe global::Java.Lang.Character? GetCharacterProperty (string? key)
		{
			// Creates the temporary Java key string, which the finally block frees.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_key);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getCharacterProperty.(Ljava/lang/String;)Ljava/lang/Character;", this, __args);
				// Wraps and takes over the returned reference. The result can be null.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Character> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for the getNumberProperty callback.
		/// </summary>
		static Delegate? cb_getNumberProperty_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for GetNumberProperty, registered by name in its attribute.
		/// </summary>
		static Delegate GetGetNumberProperty_Ljava_lang_String_Handler ()
		{
			if (cb_getNumberProperty_Ljava_lang_String_ == null)
				cb_getNumberProperty_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetNumberProperty_Ljava_lang_String_);
			return cb_getNumberProperty_Ljava_lang_String_;
		}

		/// <summary>
		/// Bridges a Java call on getNumberProperty to the managed override.
		/// </summary>
		static IntPtr n_GetNumberProperty_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? key = Android.Runtime.JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetNumberProperty (key));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='getNumberProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getNumberProperty", "(Ljava/lang/String;)Ljava/lang/Number;", "GetGetNumberProperty_Ljava_lang_String_Handler")]
		public virtual unsafe global::Java.Lang.Number? GetNumberProperty (string? key)
		{
			// Temporary key for the number lookup.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_key);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getNumberProperty.(Ljava/lang/String;)Ljava/lang/Number;", this, __args);
				// Returns the Java Number wrapper as is. Any conversion to a .NET numeric type is
				// left to the caller.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Number> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for the getStringProperty callback.
		/// </summary>
		static Delegate? cb_getStringProperty_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for GetStringProperty.
		/// </summary>
		static Delegate GetGetStringProperty_Ljava_lang_String_Handler ()
		{
			if (cb_getStringProperty_Ljava_lang_String_ == null)
				cb_getStringProperty_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetStringProperty_Ljava_lang_String_);
			return cb_getStringProperty_Ljava_lang_String_;
		}

		/// <summary>
		/// Bridges a Java call on getStringProperty to the managed override.
		/// </summary>
		static IntPtr n_GetStringProperty_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? key = Android.Runtime.JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			// A .NET string has no Java peer, so the result goes back through NewString rather
			// than ToLocalJniHandle.
			IntPtr __ret = JNIEnv.NewString (__this.GetStringProperty (key));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='getStringProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getStringProperty", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetStringProperty_Ljava_lang_String_Handler")]
		public virtual unsafe string? GetStringProperty (string? key)
		{
			// The key string is freed in finally, while the result reference is consumed by
			// GetString below.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_key);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getStringProperty.(Ljava/lang/String;)Ljava/lang/String;", this, __args);
				// GetString with TransferLocalRef copies the Java result into a .NET string and
				// releases that reference. A null result gives null.
				return Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for the hasNonNullValueForProperty callback.
		/// </summary>
		static Delegate? cb_hasNonNullValueForProperty_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// The `_JniMarshal_PPL_Z` shape means one object argument and a JNI boolean return.
		/// </summary>
		static Delegate GetHasNonNullValueForProperty_Ljava_lang_String_Handler ()
		{
			if (cb_hasNonNullValueForProperty_Ljava_lang_String_ == null)
				cb_hasNonNullValueForProperty_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_HasNonNullValueForProperty_Ljava_lang_String_);
			return cb_hasNonNullValueForProperty_Ljava_lang_String_;
		}

		/// <summary>
		/// Returns a plain bool to Java, so no reference conversion is needed on the way out.
		/// </summary>
		static bool n_HasNonNullValueForProperty_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? key = Android.Runtime.JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.HasNonNullValueForProperty (key);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='hasNonNullValueForProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("hasNonNullValueForProperty", "(Ljava/lang/String;)Z", "GetHasNonNullValueForProperty_Ljava_lang_String_Handler")]
		public virtual unsafe bool HasNonNullValueForProperty (string? key)
		{
			// Temporary key for the boolean query.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_key);
				// InvokeVirtualBooleanMethod yields a .NET bool directly, so there is no wrapper
				// or reference to release.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("hasNonNullValueForProperty.(Ljava/lang/String;)Z", this, __args);
				return __rm;
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for the hasProperty callback.
		/// </summary>
		static Delegate? cb_hasProperty_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector for HasProperty, with the same boolean-returning shape as
		/// HasNonNullValueForProperty.
		/// </summary>
		static Delegate GetHasProperty_Ljava_lang_String_Handler ()
		{
			if (cb_hasProperty_Ljava_lang_String_ == null)
				cb_hasProperty_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_HasProperty_Ljava_lang_String_);
			return cb_hasProperty_Ljava_lang_String_;
		}

		/// <summary>
		/// Forwards Java's hasProperty call to the managed override and returns its bool.
		/// </summary>
		static bool n_HasProperty_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? key = Android.Runtime.JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.HasProperty (key);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='hasProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("hasProperty", "(Ljava/lang/String;)Z", "GetHasProperty_Ljava_lang_String_Handler")]
		public virtual unsafe bool HasProperty (string? key)
		{
			// The key conversion is the only temporary reference here.
			IntPtr native_key = Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_key);
				// Boolean-returning virtual call. It checks the key through a different Java
				// method from hasNonNullValueForProperty.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("hasProperty.(Ljava/lang/String;)Z", this, __args);
				return __rm;
			} finally {
				Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for the abstract Id member.
		/// </summary>
		static Delegate? cb_id;
#pragma warning disable 0169
		/// <summary>
		/// Connector named in Id's Register attribute.
		/// </summary>
		static Delegate GetIdHandler ()
		{
			if (cb_id == null)
				cb_id = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Id);
			return cb_id;
		}

		/// <summary>
		/// Lets Java read a managed subclass's Id. The .NET string is copied into a new Java
		/// string.
		/// </summary>
		static IntPtr n_Id (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.Id ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the toJson callback.
		/// </summary>
		static Delegate? cb_toJson;
#pragma warning disable 0169
		/// <summary>
		/// The connector is registered on ToJson, so managed subclasses can override serialization.
		/// </summary>
		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ToJson);
			return cb_toJson;
		}

		/// <summary>
		/// Returns the managed ToJson result to Java as a newly created Java string.
		/// </summary>
		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.ToJson ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='toJson' and count(parameter)=0]"
		[global::Android.Runtime.Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler")]
		public virtual unsafe string ToJson ()
		{
			// No arguments are sent (null array). GetString releases the returned reference, and
			// the `!` asserts that Java returns a string.
			return Android.Runtime.JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("toJson.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Delegate cache for the abstract Type member.
		/// </summary>
		static Delegate? cb_type;
#pragma warning disable 0169
		/// <summary>
		/// Connector named in Type's Register attribute.
		/// </summary>
		static Delegate GetTypeHandler ()
		{
			if (cb_type == null)
				cb_type = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Type);
			return cb_type;
		}

		/// <summary>
		/// Lets Java read the type string from a managed subclass.
		/// </summary>
		static IntPtr n_Type (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mapbox.Geojson.Feature __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.Type ());
		}
#pragma warning restore 0169
	}
}
