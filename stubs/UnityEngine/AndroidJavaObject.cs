// Stands in for UnityEngine.AndroidJavaObject and AndroidJavaClass: calls go to the stand-in native side (UnityEngine.Host.Android).
using UnityEngine.Host;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            Android.Call(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            object result = Android.Call(methodName, args);
            return result == null ? default(T) : (T)System.Convert.ChangeType(result, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        /// <summary>
        /// Gives a fresh new T() whatever the field is named, where Unity reads the Java static
        /// field.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : new()
        {
            return new T();
        }
    }
}
