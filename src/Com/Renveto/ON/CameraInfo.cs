/*
 * Managed binding for a Java class of the same name, exposing its one Parcelable instance field
 * and its no-argument constructor. Every member goes through the static _members table, which
 * resolves fields and methods on the Java class by JNI name and signature string, so those strings
 * must match the Java side exactly.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Renveto.ON
{
	[Register ("com/renveto/on/CameraInfo", DoNotGenerateAcw=true)]
	public class CameraInfo : global::Java.Lang.Object {

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/renveto/on/CameraInfo", typeof (CameraInfo));
	
		[global::Android.Runtime.Register ("RealObject")]
		public global::Android.OS.IParcelable RealObject {
			get {
			// The getter hands the field's local reference to GetObject with TransferLocalRef, so
			// the wrapper takes ownership and no separate delete is needed.
			IntPtr __ret = _members.InstanceFields.GetObjectValue("RealObject.Landroid/os/Parcelable;", this).Handle;
				return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelable> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// The setter makes a local reference for value and deletes it in finally, so the
				// reference is released even when SetValue throws.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);try {
					_members.InstanceFields.SetValue("RealObject.Landroid/os/Parcelable;", this, new JniObjectReference (native_value));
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
	
		protected CameraInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.renveto.on']/class[@name='CameraInfo']/constructor[@name='CameraInfo' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe CameraInfo () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java object already exists for this peer, so no second Java
			// instance is created.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			var __r = _members.InstanceMethods.StartCreateInstance (__id, this.GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}
	}
}
