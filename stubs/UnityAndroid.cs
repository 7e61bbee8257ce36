// Stand-in for Unity's Android bridge (AndroidJNI, AndroidJavaClass, AndroidJavaObject) and its
// iPhone device classes. A Java class name reaches the C# stand-in of the same full name (see
// AndroidSide.cs), whose members are called by name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		/// <summary>
		/// This always returns 0 and attaches nothing, whereas Unity attaches the calling thread to
		/// the Java VM.
		/// </summary>
		public static int AttachCurrentThread() { return 0; }
	}

	public class AndroidJavaObject : IDisposable
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
		protected Type type;
		protected object instance;

		protected AndroidJavaObject() { }
		public AndroidJavaObject(string className, params object[] args)
		{
			type = Find(className);
			instance = Activator.CreateInstance(type, args.Select(Unwrap).ToArray());
		}
		internal AndroidJavaObject(object wrapped) { instance = wrapped; type = wrapped.GetType(); }

		protected static Type Find(string className)
		{
			Type t = typeof(AndroidJavaObject).Assembly.GetType(className);
			if (t == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
			return t;
		}

		static object Unwrap(object o) { return o is AndroidJavaObject j ? j.instance : o; }
		static T Wrap<T>(object o) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)(o == null ? null : new AndroidJavaObject(o)) : (T)o; }

		object CallMethod(string name, object[] args)
		{
			MethodInfo m = type.GetMethods(Members).FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args.Length);
			if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + name);
			return m.Invoke(m.IsStatic ? null : instance, args.Select(Unwrap).ToArray());
		}

		object Field(string name)
		{
			FieldInfo f = type.GetField(name, Members);
			if (f != null) return f.GetValue(f.IsStatic ? null : instance);
			PropertyInfo p = type.GetProperty(name, Members);
			if (p == null) throw new Exception("java.lang.NoSuchFieldError: " + type.FullName + "." + name);
			return p.GetValue(p.GetMethod.IsStatic ? null : instance);
		}

		public void Call(string methodName, params object[] args) { CallMethod(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Wrap<T>(CallMethod(methodName, args)); }
		public T Get<T>(string fieldName) { return Wrap<T>(Field(fieldName)); }
		public T GetStatic<T>(string fieldName) { return Wrap<T>(Field(fieldName)); }
		/// <summary>
		/// This releases nothing, whereas Unity's Dispose frees the Java object reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { type = Find(className); }
	}

	public static class iPhoneSettings
	{
		/// <summary>
		/// This always reports Wi-Fi, unlike Unity, which reports the device's current network.
		/// </summary>
		public static iPhoneNetworkReachability internetReachability { get { return iPhoneNetworkReachability.ReachableViaWiFiNetwork; } }
	}

	/// <summary>The licence check: available, and always refusing here.</summary>
	public static class iPhoneUtils
	{
		public static bool isApplicationGenuineAvailable { get { return true; } }
		public static bool isApplicationGenuine { get { return false; } }
	}
}
