// Stand-in for Mono.Android's Java interop: Java.Lang objects with handles, Java.IO.File paths, and the
// JNI bridge by which the host calls a Java method that a managed class overrides through [Register].
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    public interface ICharSequence { }

    public class Object : IJavaObject, IDisposable
    {
        static long nextHandle;
        static readonly Dictionary<IntPtr, WeakReference<Object>> objects = new();

        public IntPtr Handle { get; }

        public Object()
        {
            Handle = new IntPtr(Interlocked.Increment(ref nextHandle));
            lock (objects) objects[Handle] = new WeakReference<Object>(this);
        }

        /// <summary>
        /// The given reference and ownership are ignored in this stub and a fresh handle is made,
        /// unlike Mono.Android, which wraps the passed Java reference.
        /// </summary>
        public Object(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class
            => GetObject<T>(handle, transfer);

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            lock (objects)
                return objects.TryGetValue(handle, out var reference) && reference.TryGetTarget(out var o) ? o as T : null;
        }

        public virtual void Dispose() { }
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message, System.Exception inner = null) : base(message, inner) { }
        public static Throwable FromException(System.Exception e) => new(e.Message, e);
    }

    public class Exception : Throwable
    {
        public Exception(string message) : base(message) { }
    }

    public class Class : Object
    {
        public System.Type Type { get; private init; }
        public static Class FromType(System.Type type) => new() { Type = type };
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute { }
}

namespace Android.Runtime
{
    public interface IJavaObject { IntPtr Handle { get; } }

    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Interface)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) => Name = name;
        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
            Signature = signature;
            Connector = connector;
        }
        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// This stub returns the delegate unchanged, while Mono.Android wraps it to marshal
        /// exceptions across JNI.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static class JavaObjectExtensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => (T)instance;
    }

    /// <summary>
    /// The Java side calling into managed code: finds the method registered under the Java name and
    /// signature on the object's class, asks its connector for the native delegate and calls it
    /// with the handles, as the Android runtime does. Returns false when no managed override exists.
    /// </summary>
    public static class JNIEnv
    {
        public static bool CallVoidMethod(Java.Lang.Object target, string name, string signature, params Java.Lang.Object[] args)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var register = method.GetCustomAttribute<RegisterAttribute>(false);
                    if (register?.Name != name || register.Signature != signature || register.Connector == null) continue;
                    var connector = type.GetMethod(register.Connector, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    var native = (Delegate)connector.Invoke(null, null);
                    native.DynamicInvoke(new object[] { IntPtr.Zero, target.Handle }.Concat(args.Select(a => (object)(a?.Handle ?? IntPtr.Zero))).ToArray());
                    return true;
                }
            }
            return false;
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => AbsolutePath = System.IO.Path.GetFullPath(path);

        public string AbsolutePath { get; }
    }
}
