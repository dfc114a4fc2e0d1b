/*
 * Binds a Java interface to managed code through Xamarin's Android interop. Each member's Register
 * attribute gives the Java method name, its JNI signature and the connector method that
 * ICommonInvoker uses to route calls across the boundary.
 */
using Android.Runtime;

namespace Com.Renveto.ON
{
    [Register("com/renveto/on/ICommon", "", "Com.Renveto.ON.ICommonInvoker")]
    public interface ICommon : IJavaObject, System.IDisposable
    {
        [Register("ControlMonitorScene", "(Lcom/renveto/on/MonitorData;)V", "GetControlMonitorScene_Lcom_renveto_on_MonitorData_Handler:Com.Renveto.ON.ICommonInvoker, Shared.Droid")]
        void ControlMonitorScene(MonitorData data);

        /// <summary>
        /// The signature (Ljava/lang/String;Ljava/lang/String;)V takes two java.lang.String
        /// arguments and returns void, so title and message cross as Java strings.
        /// </summary>
        [Register("MonitorMessagePush", "(Ljava/lang/String;Ljava/lang/String;)V", "GetMonitorMessagePush_Ljava_lang_String_Ljava_lang_String_Handler:Com.Renveto.ON.ICommonInvoker, Shared.Droid")]
        void MonitorMessagePush(string title, string message);

        [Register("MonitorSceneData", "(Lcom/renveto/on/MonitorData;)V", "GetMonitorSceneData_Lcom_renveto_on_MonitorData_Handler:Com.Renveto.ON.ICommonInvoker, Shared.Droid")]
        void MonitorSceneData(MonitorData data);
    }
}
