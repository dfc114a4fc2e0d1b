/*
 * Managed peer of the Java Parcelable class com/renveto/on/DeviceInfo: _members maps that Java
 * class to this type, and the overrides give Java.Lang.Object its class handle and managed type.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Renveto.ON
{
	[Register ("com/renveto/on/DeviceInfo", DoNotGenerateAcw=true)]
	public class DeviceInfo : global::Java.Lang.Object, global::Android.OS.IParcelable {

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/renveto/on/DeviceInfo", typeof (DeviceInfo));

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

		/// <summary>
		/// Only wraps an existing Java reference; transfer says whether this peer takes over the
		/// handle.
		/// </summary>
		protected DeviceInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
