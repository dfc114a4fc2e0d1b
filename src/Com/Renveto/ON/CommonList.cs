/*
 * Managed binding for a Java class of the same name whose Java members appear here as static
 * members, alongside a no-argument constructor: four static fields (a map, an ICommon object, a
 * boolean flag and a list) and static calls for a date, setup with an Activity, two String-to-int
 * calls, a two-string call, a Parcelable exchange and a device array. Each member finds its Java
 * counterpart through _members by a name-and-signature string, converts arguments to JNI values
 * and converts the result back. It also releases any local references it created itself.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Renveto.ON
{
	[Register ("com/renveto/on/CommonList", DoNotGenerateAcw=true)]
	public class CommonList : global::Java.Lang.Object {

		/// <summary>
		/// Binds to the Java class by JNI name; every field and method below looks its target up
		/// through this shared table.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/renveto/on/CommonList", typeof (CommonList));
	
		[global::Android.Runtime.Register ("HashMap")]
		public static global::System.Collections.IDictionary HashMap {
			get {
			// Each read wraps the Java HashMap as an IDictionary through JavaDictionary, which
			// takes ownership of the returned local reference.
			IntPtr __ret = _members.StaticFields.GetObjectValue("HashMap.Ljava/util/HashMap;").Handle;
				return global::Android.Runtime.JavaDictionary.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// Converts the managed dictionary to a local JNI reference for the field store and
				// deletes that reference in finally, whether or not SetValue succeeds.
				IntPtr native_value = global::Android.Runtime.JavaDictionary.ToLocalJniHandle (value);try {
					_members.StaticFields.SetValue("HashMap.Ljava/util/HashMap;", new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
	
		[global::Android.Runtime.Register ("ICommons")]
		public static global::Com.Renveto.ON.ICommon ICommons {
			get {
			// Wraps the stored Java object as the ICommon interface under the same
			// TransferLocalRef ownership rule as the other object fields.
			IntPtr __ret = _members.StaticFields.GetObjectValue("ICommons.Lcom/renveto/on/ICommon;").Handle;
				return global::Java.Lang.Object.GetObject<global::Com.Renveto.ON.ICommon> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);try {
					_members.StaticFields.SetValue("ICommons.Lcom/renveto/on/ICommon;", new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
	
		[global::Android.Runtime.Register ("IsShowScanActivity")]
		public static bool IsShowScanActivity {
			get {
			// A primitive boolean field (signature Z) needs no reference creation or cleanup,
			// unlike the object-typed fields.
			var __ret = _members.StaticFields.GetBooleanValue("IsShowScanActivity.Z");
				return __ret;
			}
			set {
				_members.StaticFields.SetValue("IsShowScanActivity.Z", value);
				}
		}
	
		[global::Android.Runtime.Register ("MonitorScenePathList")]
		public static global::System.Collections.IList MonitorScenePathList {
			get {
			// Read and write mirror HashMap, but go through JavaList and the java.util.List
			// signature.
			IntPtr __ret = _members.StaticFields.GetObjectValue("MonitorScenePathList.Ljava/util/List;").Handle;
				return global::Android.Runtime.JavaList.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				IntPtr native_value = global::Android.Runtime.JavaList.ToLocalJniHandle (value);try {
					_members.StaticFields.SetValue("MonitorScenePathList.Ljava/util/List;", new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
	
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}
	
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
	
		protected CommonList (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.renveto.on']/class[@name='CommonList']/constructor[@name='CommonList' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe CommonList () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creating a Java object when a handle is already set, as when the Java side
			// created this peer. Otherwise the Java instance is created, its handle adopted and
			// its constructor finished, in that order.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			var __r = _members.InstanceMethods.StartCreateInstance (__id, this.GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}
	
		public static unsafe global::Java.Util.Date Now {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.renveto.on']/class[@name='CommonList']/method[@name='getNow' and count(parameter)=0]"
			[Register ("getNow", "()Ljava/util/Date;", "GetGetNowHandler")]
			get {
				const string __id = "getNow.()Ljava/util/Date;";
				// Each read of Now calls the static Java getter again; nothing is cached on the
				// managed side.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renveto.on']/class[@name='CommonList']/method[@name='EzvizLogin' and count(parameter)=0]"
		[Register ("EzvizLogin", "()V", "")]
		public static unsafe void EzvizLogin ()
		{
			const string __id = "EzvizLogin.()V";
			// Passes null for the argument pointer because the Java method takes no parameters.
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}
	
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renveto.on']/class[@name='CommonList']/method[@name='GetID' and count(parameter)=1 and contains(concat(' ', normalize-space(parameter[1]/@type), ' '), ' java.lang.String ')]"
		[Register ("GetID", "(Ljava/lang/String;)I", "")]
		public static unsafe int GetID (string p0)
		{
			const string __id = "GetID.(Ljava/lang/String;)I";
			// The argument becomes a new Java string whose local reference is deleted in finally,
			// after the int result has been read.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// stackalloc keeps the one-element argument block on the stack, so it needs no
				// freeing and lives only for this call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rsval = _members.StaticMethods.InvokeInt32Method (__id, __args);
				return __rsval;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renveto.on']/class[@name='CommonList']/method[@name='GetValueByKey' and count(parameter)=1 and contains(concat(' ', normalize-space(parameter[1]/@type), ' '), ' java.lang.String ')]"
		[Register ("GetValueByKey", "(Ljava/lang/String;)I", "")]
		public static unsafe int GetValueByKey (string p0)
		{
			const string __id = "GetValueByKey.(Ljava/lang/String;)I";
			// Uses the same marshalling as GetID, against a different Java method with the same
			// String-to-int signature.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rsval = _members.StaticMethods.InvokeInt32Method (__id, __args);
				return __rsval;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renveto.on']/class[@name='CommonList']/method[@name='InitSDK' and count(parameter)=1 and contains(concat(' ', normalize-space(parameter[1]/@type), ' '), ' android.app.Activity ')]"
		[Register ("InitSDK", "(Landroid/app/Activity;)V", "")]
		public static unsafe void InitSDK (global::Android.App.Activity p0)
		{
			const string __id = "InitSDK.(Landroid/app/Activity;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null Activity is sent as IntPtr.Zero, a Java null, and a non-null one reuses its
			// existing handle. No local reference is made here, so none is deleted.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}
	
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renveto.on']/class[@name='CommonList']/method[@name='MonitorPushMessage' and count(parameter)=2 and contains(concat(' ', normalize-space(parameter[1]/@type), ' '), ' java.lang.String ') and contains(concat(' ', normalize-space(parameter[2]/@type), ' '), ' java.lang.String ')]"
		[Register ("MonitorPushMessage", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void MonitorPushMessage (string p0, string p1)
		{
			const string __id = "MonitorPushMessage.(Ljava/lang/String;Ljava/lang/String;)V";
			// Both Java strings are created before the try and deleted together in finally, so
			// neither leaks if the invocation throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}
	
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renveto.on']/class[@name='CommonList']/method[@name='getCameraInfoFromDevice' and count(parameter)=2 and contains(concat(' ', normalize-space(parameter[1]/@type), ' '), ' android.os.Parcelable ') and contains(concat(' ', normalize-space(parameter[2]/@type), ' '), ' int ')]"
		[Register ("getCameraInfoFromDevice", "(Landroid/os/Parcelable;I)Landroid/os/Parcelable;", "")]
		public static unsafe global::Android.OS.IParcelable GetCameraInfoFromDevice (global::Android.OS.IParcelable p0, int p1)
		{
			const string __id = "getCameraInfoFromDevice.(Landroid/os/Parcelable;I)Landroid/os/Parcelable;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			// The Parcelable crosses by its existing handle, or as Java null, and the int is
			// passed by value. The returned object is wrapped as IParcelable, with the method's
			// local reference handed over.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JniArgumentValue (p1);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			var __ret = global::Java.Lang.Object.GetObject<global::Android.OS.IParcelable> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			return __ret;
		}
	
		// Metadata.xml XPath method reference: path="/api/package[@name='com.renveto.on']/class[@name='CommonList']/method[@name='getDeviceList' and count(parameter)=2 and contains(concat(' ', normalize-space(parameter[1]/@type), ' '), ' int ') and contains(concat(' ', normalize-space(parameter[2]/@type), ' '), ' int ')]"
		[Register ("getDeviceList", "(II)[Lcom/renveto/on/DeviceInfo;", "")]
		public static unsafe global::Com.Renveto.ON.DeviceInfo[] GetDeviceList (int p0, int p1)
		{
			const string __id = "getDeviceList.(II)[Lcom/renveto/on/DeviceInfo;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// JNIEnv.GetArray turns the returned Java object array into a managed DeviceInfo array
			// and takes ownership of its local reference.
			var __ret = (global::Com.Renveto.ON.DeviceInfo[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Renveto.ON.DeviceInfo));
			return __ret;
		}
	}
}
