/*
 * Managed peer of the Java class com/renveto/on/MonitorData, with no members of its own: _members
 * ties the class name to this type, and the overrides report its class handle and managed type.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Renveto.ON
{
	[Register ("com/renveto/on/MonitorData", DoNotGenerateAcw=true)]
	public class MonitorData : global::Java.Lang.Object {

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/renveto/on/MonitorData", typeof (MonitorData));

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
		/// Made only around a Java object that already exists.
		/// </summary>
		protected MonitorData (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
