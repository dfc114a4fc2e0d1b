// Stand-in for Xamarin.Android's Java runtime glue (Android.Runtime, Java.Interop, Java.Lang.Object):
// a table of handles to "Java objects". A managed peer made in C# is its own Java object; the Java
// classes of the libraries com.renveto.on and MyJar are C# classes in JavaLibs.cs, reached by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public static class JNIEnv
    {
        static readonly Dictionary<IntPtr, object> refs = new Dictionary<IntPtr, object>();
        static readonly ConditionalWeakTable<object, Java.Lang.Object> peers = new ConditionalWeakTable<object, Java.Lang.Object>();
        static long next;

        internal static IntPtr NewRef(object javaObject)
        {
            if (javaObject == null) return IntPtr.Zero;
            lock (refs)
            {
                var handle = new IntPtr(++next);
                refs[handle] = javaObject;
                return handle;
            }
        }

        internal static object Resolve(IntPtr handle)
        {
            if (handle == IntPtr.Zero) return null;
            lock (refs)
            {
                if (!refs.TryGetValue(handle, out var javaObject))
                    throw new ArgumentException("invalid JNI handle " + handle);
                return javaObject;
            }
        }

        internal static void SetPeer(object javaObject, Java.Lang.Object peer)
        {
            if (javaObject != null && !ReferenceEquals(javaObject, peer)) peers.AddOrUpdate(javaObject, peer);
        }

        public static IntPtr NewString(string text) => NewRef(text);

        public static void DeleteLocalRef(IntPtr handle)
        {
            lock (refs) refs.Remove(handle);
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : NewRef(Resolve(value.Handle));

        /// <summary>The managed peer of a Java object: itself, the peer already tied to it, or a new wrapper.</summary>
        internal static object ToManaged(object javaObject, Type type)
        {
            if (javaObject == null) return null;
            if (type.IsInstanceOfType(javaObject)) return javaObject;
            if (peers.TryGetValue(javaObject, out var peer) && type.IsInstanceOfType(peer)) return peer;
            var wrapper = TypeManager.BoundType(javaObject.GetType(), type);
            var handle = NewRef(javaObject);
            try
            {
                return Activator.CreateInstance(wrapper, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new object[] { handle, JniHandleOwnership.DoNotTransfer }, null);
            }
            finally
            {
                DeleteLocalRef(handle);
            }
        }

        /// <summary>A Java call of an interface method on a managed peer, found by its Register name and signature.</summary>
        internal static void CallManaged(object peer, string name, string signature, object[] javaArgs)
        {
            foreach (var iface in peer.GetType().GetInterfaces())
                foreach (var method in iface.GetMethods())
                {
                    var register = method.GetCustomAttribute<RegisterAttribute>();
                    if (register?.Name != name || register.Signature != signature) continue;
                    var map = peer.GetType().GetInterfaceMap(iface);
                    var target = map.TargetMethods[Array.IndexOf(map.InterfaceMethods, method)];
                    var parameters = method.GetParameters();
                    target.Invoke(peer, javaArgs.Select((a, i) => a is string || parameters[i].ParameterType.IsPrimitive ? a : ToManaged(a, parameters[i].ParameterType)).ToArray());
                    return;
                }
            throw new MissingMethodException(peer.GetType().FullName, name + signature);
        }

        public static Array GetArray(IntPtr arrayHandle, JniHandleOwnership transfer, Type elementType)
        {
            // Only arrays of objects are handled here: a primitive array such as an int[] fails
            // this cast, while Xamarin's GetArray also converts primitive arrays.
            var javaArray = (object[])Resolve(arrayHandle);
            if (transfer == JniHandleOwnership.TransferLocalRef) DeleteLocalRef(arrayHandle);
            if (javaArray == null) return null;
            var array = Array.CreateInstance(elementType, javaArray.Length);
            for (int i = 0; i < javaArray.Length; i++)
                array.SetValue(ToManaged(javaArray[i], elementType), i);
            return array;
        }
    }

    /// <summary>Java-to-managed package mappings, registered by each assembly at start.</summary>
    public static class TypeManager
    {
        static readonly Dictionary<string, Converter<string, Type>> packages = new Dictionary<string, Converter<string, Type>>();
        static readonly Dictionary<string, Type> javaClasses = new Dictionary<string, Type>();

        /// <summary>
        /// The lookups are stored but nothing here reads them, because BoundType finds bound types
        /// by their Register name across all loaded assemblies. Xamarin's TypeManager consults
        /// these lookups to map Java class names to managed types.
        /// </summary>
        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
                for (int i = 0; i < packages.Length; i++) TypeManager.packages[packages[i]] = lookups[i];
        }

        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var mapping in mappings)
                if (mapping.StartsWith(javaType + ":", StringComparison.Ordinal)) return mapping.Substring(javaType.Length + 1);
            return null;
        }

        internal static Type JavaClass(string jniName)
        {
            lock (javaClasses)
            {
                if (javaClasses.Count == 0)
                    foreach (var type in typeof(TypeManager).Assembly.GetTypes())
                        if (type.GetCustomAttribute<StandIn.JavaClassAttribute>() is StandIn.JavaClassAttribute a) javaClasses[a.Name] = type;
                return javaClasses.TryGetValue(jniName, out var t) ? t : null;
            }
        }

        /// <summary>The managed type that binds a Java object's class, or the invoker of an interface.</summary>
        internal static Type BoundType(Type javaClass, Type wanted)
        {
            var jniName = javaClass.GetCustomAttribute<StandIn.JavaClassAttribute>()?.Name;
            if (jniName != null)
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (var type in SafeTypes(assembly))
                        if (type.IsClass && wanted.IsAssignableFrom(type) && type.GetCustomAttribute<RegisterAttribute>(false)?.Name == jniName)
                            return type;
            if (!wanted.IsInterface) return wanted;
            var invoker = wanted.GetCustomAttribute<RegisterAttribute>()?.Connector;
            return (string.IsNullOrEmpty(invoker) ? null : wanted.Assembly.GetType(invoker)) ?? wanted.Assembly.GetType(wanted.FullName + "Invoker", true);
        }

        static Type[] SafeTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    /// <summary>A live wrapper of a java.util.HashMap (a Hashtable on the Java side).</summary>
    public class JavaDictionary : Java.Lang.Object, IDictionary
    {
        Hashtable Map => (Hashtable)JNIEnv.Resolve(Handle);
        public JavaDictionary(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public static IDictionary FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => handle == IntPtr.Zero ? null : new JavaDictionary(handle, transfer);

        public static IntPtr ToLocalJniHandle(IDictionary value)
        {
            if (value == null) return IntPtr.Zero;
            if (value is JavaDictionary d) return JNIEnv.NewRef(d.Map);
            return JNIEnv.NewRef(new Hashtable(value));
        }

        public object this[object key] { get => Map[key]; set => Map[key] = value; }
        public ICollection Keys => Map.Keys;
        public ICollection Values => Map.Values;
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public int Count => Map.Count;
        public object SyncRoot => Map.SyncRoot;
        public bool IsSynchronized => false;
        public void Add(object key, object value) => Map.Add(key, value);
        public void Clear() => Map.Clear();
        public bool Contains(object key) => Map.Contains(key);
        public IDictionaryEnumerator GetEnumerator() => Map.GetEnumerator();
        public void Remove(object key) => Map.Remove(key);
        public void CopyTo(Array array, int index) => Map.CopyTo(array, index);
        IEnumerator IEnumerable.GetEnumerator() => Map.GetEnumerator();
    }

    /// <summary>A live wrapper of a java.util.List (an ArrayList on the Java side).</summary>
    public class JavaList : Java.Lang.Object, IList
    {
        ArrayList List => (ArrayList)JNIEnv.Resolve(Handle);
        public JavaList(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public static IList FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => handle == IntPtr.Zero ? null : new JavaList(handle, transfer);

        public static IntPtr ToLocalJniHandle(IList value)
        {
            if (value == null) return IntPtr.Zero;
            if (value is JavaList l) return JNIEnv.NewRef(l.List);
            return JNIEnv.NewRef(new ArrayList(value));
        }

        public object this[int index] { get => List[index]; set => List[index] = value; }
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public int Count => List.Count;
        public object SyncRoot => List.SyncRoot;
        public bool IsSynchronized => false;
        public int Add(object value) => List.Add(value);
        public void Clear() => List.Clear();
        public bool Contains(object value) => List.Contains(value);
        public int IndexOf(object value) => List.IndexOf(value);
        public void Insert(int index, object value) => List.Insert(index, value);
        public void Remove(object value) => List.Remove(value);
        public void RemoveAt(int index) => List.RemoveAt(index);
        public void CopyTo(Array array, int index) => List.CopyTo(array, index);
        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }
}

namespace Java.Interop
{
    using Android.Runtime;

    public interface IJavaPeerable { }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] int i;
        [FieldOffset(0)] IntPtr l;
        public JniArgumentValue(int value) : this() { i = value; }
        public JniArgumentValue(IntPtr value) : this() { l = value; }

        /// <summary>The Java value: an int for kind I, else the object that the handle names.</summary>
        internal object Read(char kind) => kind == 'I' ? i : JNIEnv.Resolve(l);
    }

    public class JniType
    {
        internal JniType(Type javaClass) { PeerReference = new JniObjectReference(JNIEnv.NewRef(javaClass)); }
        public JniObjectReference PeerReference { get; }
    }

    /// <summary>Dispatches field and method ids such as "getNow.()Ljava/util/Date;" to the Java class named.</summary>
    public class JniPeerMembers
    {
        readonly Type javaClass;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            javaClass = TypeManager.JavaClass(jniPeerTypeName) ?? throw new TypeLoadException("no Java class " + jniPeerTypeName);
            JniPeerType = new JniType(javaClass);
            StaticFields = new JniStaticFields(this);
            InstanceFields = new JniInstanceFields(this);
            StaticMethods = new JniStaticMethods(this);
            InstanceMethods = new JniInstanceMethods(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniStaticFields StaticFields { get; }
        public JniInstanceFields InstanceFields { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniInstanceMethods InstanceMethods { get; }

        internal FieldInfo Field(string id) =>
            javaClass.GetField(id.Substring(0, id.IndexOf('.')), BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
            ?? throw new MissingFieldException(JniPeerTypeName, id);

        internal static object Self(IJavaPeerable self) => JNIEnv.Resolve(((Java.Lang.Object)self).Handle);

        internal unsafe object Invoke(object target, string id, JniArgumentValue* args)
        {
            var name = id.Substring(0, id.IndexOf('.'));
            var kinds = ArgumentKinds(id.Substring(id.IndexOf('(')));
            var values = new object[kinds.Count];
            for (int k = 0; k < kinds.Count; k++) values[k] = args[k].Read(kinds[k]);
            // The method is picked by name and argument count alone, taking the first of any
            // overloads with that count, while JNI binds the exact signature. An exception thrown
            // by the C# class comes out as itself, not as a Java.Lang.Throwable.
            var method = javaClass.GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == values.Length)
                ?? throw new MissingMethodException(JniPeerTypeName, id);
            try
            {
                return method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>The kinds of a JNI signature's arguments: the primitive's letter, or L for any object or array.</summary>
        internal static List<char> ArgumentKinds(string signature)
        {
            var kinds = new List<char>();
            for (int p = 1; signature[p] != ')'; p++)
            {
                int start = p;
                while (signature[p] == '[') p++;
                if (signature[p] == 'L') p = signature.IndexOf(';', p);
                kinds.Add(p == start ? signature[p] : 'L');
            }
            return kinds;
        }
    }

    public sealed class JniStaticFields
    {
        readonly JniPeerMembers members;
        internal JniStaticFields(JniPeerMembers members) { this.members = members; }
        public JniObjectReference GetObjectValue(string encodedMember) => new JniObjectReference(JNIEnv.NewRef(members.Field(encodedMember).GetValue(null)));
        public bool GetBooleanValue(string encodedMember) => (bool)members.Field(encodedMember).GetValue(null);
        public void SetValue(string encodedMember, JniObjectReference value) => members.Field(encodedMember).SetValue(null, JNIEnv.Resolve(value.Handle));
        public void SetValue(string encodedMember, bool value) => members.Field(encodedMember).SetValue(null, value);
    }

    public sealed class JniInstanceFields
    {
        readonly JniPeerMembers members;
        internal JniInstanceFields(JniPeerMembers members) { this.members = members; }
        public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) =>
            new JniObjectReference(JNIEnv.NewRef(members.Field(encodedMember).GetValue(JniPeerMembers.Self(self))));
        public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value) =>
            members.Field(encodedMember).SetValue(JniPeerMembers.Self(self), JNIEnv.Resolve(value.Handle));
    }

    public sealed class JniStaticMethods
    {
        readonly JniPeerMembers members;
        internal JniStaticMethods(JniPeerMembers members) { this.members = members; }
        public unsafe void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => members.Invoke(null, encodedMember, parameters);
        public unsafe int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => (int)members.Invoke(null, encodedMember, parameters);
        public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) =>
            new JniObjectReference(JNIEnv.NewRef(members.Invoke(null, encodedMember, parameters)));
    }

    public sealed class JniInstanceMethods
    {
        readonly JniPeerMembers members;
        internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

        /// <summary>Makes the Java object of the bound class; FinishCreateInstance has nothing left to do.</summary>
        public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
        {
            var kinds = JniPeerMembers.ArgumentKinds(constructorSignature);
            var values = new object[kinds.Count];
            for (int k = 0; k < kinds.Count; k++) values[k] = parameters[k].Read(kinds[k]);
            var javaClass = (Type)JNIEnv.Resolve(members.JniPeerType.PeerReference.Handle);
            return new JniObjectReference(JNIEnv.NewRef(Activator.CreateInstance(javaClass, values)));
        }

        public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) { }
    }
}

namespace Java.Lang
{
    using Android.Runtime;

    public class Object : IJavaObject, IJavaPeerable
    {
        IntPtr handle;
        readonly bool ownJavaObject;

        /// <summary>An object made in C# is its own Java object.</summary>
        public Object() { ownJavaObject = true; }

        public Object(IntPtr javaReference, JniHandleOwnership transfer)
        {
            if (javaReference != IntPtr.Zero) SetHandle(javaReference, transfer);
        }

        public IntPtr Handle
        {
            get
            {
                if (handle == IntPtr.Zero && ownJavaObject) handle = JNIEnv.NewRef(this);
                return handle;
            }
        }

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            var javaObject = JNIEnv.Resolve(value);
            handle = JNIEnv.NewRef(javaObject);
            // Only TransferLocalRef releases the caller's handle. A TransferGlobalRef handle stays
            // in the table next to the new one, while Xamarin deletes it after taking its own
            // reference.
            if (transfer == JniHandleOwnership.TransferLocalRef) JNIEnv.DeleteLocalRef(value);
            JNIEnv.SetPeer(javaObject, this);
        }

        public virtual JniPeerMembers JniPeerMembers => null;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            var javaObject = JNIEnv.Resolve(handle);
            // As in SetHandle, a TransferGlobalRef handle is left in the table here, while Xamarin
            // deletes it.
            if (transfer == JniHandleOwnership.TransferLocalRef) JNIEnv.DeleteLocalRef(handle);
            return (T)JNIEnv.ToManaged(javaObject, typeof(T));
        }

        /// <summary>
        /// This does nothing, so the handle stays in the JNIEnv table and the peer mapping remains.
        /// Xamarin's Dispose deletes the global reference and unregisters the peer.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// The int is wrapped in the nested Boxed class, not in a Java.Lang.Integer as in Xamarin.
        /// Only a value made this way converts back with the int cast below, and any other Object
        /// makes that cast throw InvalidCastException.
        /// </summary>
        public static implicit operator Object(int value) => new Boxed(value);
        public static explicit operator int(Object value) => (int)((Boxed)value).Value;

        internal sealed class Boxed : Object
        {
            internal Boxed(object value) { Value = value; }
            internal object Value { get; }
            public override string ToString() => Value.ToString();
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message) : base(message) { }
        public void PrintStackTrace() => Console.Error.WriteLine(this);
    }

    public class Exception : Throwable
    {
        public Exception(string message) : base(message) { }
    }

    /// <summary>java.lang.Thread over a .NET thread.</summary>
    public class Thread : Object
    {
        System.Threading.Thread thread;
        public virtual void Run() { }
        /// <summary>
        /// A second call starts another .NET thread on Run, while Java throws
        /// IllegalThreadStateException.
        /// </summary>
        public void Start()
        {
            // A background thread does not keep the process alive, while a Java thread started
            // from a non-daemon thread is itself non-daemon and does.
            thread = new System.Threading.Thread(Run) { IsBackground = true };
            thread.Start();
        }
        public void Interrupt() => thread?.Interrupt();
    }
}
