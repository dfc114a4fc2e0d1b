/*
 * Sealed managed binding for a Java class of the same name, with a no-argument constructor and one
 * static call that takes an Activity. Each call resolves through the static _members table by name
 * and signature.
 */
using System;
using Android.Runtime;
using Java.Interop;

#region using

#endregion
namespace MyJar
{
	// Metadata.xml XPath class reference: path="/api/package[@name='MyJar']/class[@name='Common']"
	[global::Android.Runtime.Register ("MyJar/Common", DoNotGenerateAcw=true)]
	public sealed class Common : global::Java.Lang.Object {

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("MyJar/Common", typeof (Common));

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

		internal Common (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe Common ()
			: base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// An existing handle means the Java object was made first and this peer is only being
			// attached to it. Otherwise the Java instance is created, its local reference adopted
			// with TransferLocalRef, and its constructor finished.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			SetHandle (__r.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='MyJar']/class[@name='Common']/method[@name='HideVirtualButtons' and count(parameter)=1 and contains(concat(' ', normalize-space(parameter[1]/@type), ' '), ' android.app.Activity ')]"
		[global::Android.Runtime.Register ("HideVirtualButtons", "(Landroid/app/Activity;)V", "")]
		public static unsafe void HideVirtualButtons (global::Android.App.Activity p0)
		{
			const string __id = "HideVirtualButtons.(Landroid/app/Activity;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null Activity is passed as IntPtr.Zero; otherwise the Activity's own handle is
			// used, so no local reference needs deleting.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}
	}
}
