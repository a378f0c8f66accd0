// Stand-in for Unity's AndroidJavaClass and AndroidJavaObject: Java classes map to C# stand-in classes of the same full name.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// Empty here; Unity's Dispose frees the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        const BindingFlags Static = BindingFlags.Public | BindingFlags.Static;
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = Prefabs.FindType(className);
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = type.GetField(fieldName, Static);
            return (T)(f != null ? f.GetValue(null) : type.GetProperty(fieldName, Static).GetValue(null));
        }

        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Call(methodName, args); }

        object Call(string methodName, object[] args)
        {
            // The first static method with this name and argument count wins; Unity matches the
            // Java signature.
            foreach (MethodInfo m in type.GetMethods(Static))
                if (m.Name == methodName && m.GetParameters().Length == args.Length)
                    return m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
            throw new Exception("java.lang.NoSuchMethodError: " + methodName);
        }
    }
}
