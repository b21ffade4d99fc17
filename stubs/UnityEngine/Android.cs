// Stand-in for the Unity engine (not a rebuild): its Java bridge. Each Java class that the scripts
// name is played by a C# class of JavaSide, called by reflection as JNI calls Java.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static int AttachCurrentThread ()
		{
			return 0;
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, Type> javaClasses = new Dictionary<string, Type> {
			{"java.util.Locale", typeof(JavaSide.Locale)},
			{"java.util.HashMap", typeof(JavaSide.HashMap)},
			{"com.unity3d.player.UnityPlayer", typeof(JavaSide.UnityPlayer)},
			{"com.pritadex.unicloud.sdk.UniCloud", typeof(JavaSide.UniCloudSDK)},
			{"com.pritadex.unicloud.unitysdk.UCUnity", typeof(JavaSide.UCUnity)},
			{"com.UnityComWirePlugin.UnityComWireWrapper", typeof(JavaSide.UnityComWireWrapper)},
			{"com.UnityGoogleIapPlugin.Wrapper", typeof(JavaSide.GoogleIapWrapper)},
		};

		readonly Type javaClass;
		readonly object instance;

		public AndroidJavaObject (string className, params object[] args) : this (JavaClass (className), null)
		{
			instance = Activator.CreateInstance (javaClass, Unwrap (args));
		}

		internal AndroidJavaObject (Type javaClass, object instance)
		{
			this.javaClass = javaClass;
			this.instance = instance;
		}

		internal static Type JavaClass (string className)
		{
			Type type;
			if (!javaClasses.TryGetValue (className, out type)) {
				throw new Exception ("java.lang.ClassNotFoundException: " + className);
			}
			return type;
		}

		public void Call (string methodName, params object[] args)
		{
			Invoke (instance, methodName, args);
		}

		public T Call<T> (string methodName, params object[] args)
		{
			return Return<T> (Invoke (instance, methodName, args));
		}

		public void CallStatic (string methodName, params object[] args)
		{
			Invoke (null, methodName, args);
		}

		public T CallStatic<T> (string methodName, params object[] args)
		{
			return Return<T> (Invoke (null, methodName, args));
		}

		public T GetStatic<T> (string fieldName)
		{
			return Return<T> (javaClass.GetField (fieldName).GetValue (null));
		}

		public void Dispose ()
		{
		}

		object Invoke (object target, string methodName, object[] args)
		{
			foreach (MethodInfo method in javaClass.GetMethods ()) {
				if (method.Name == methodName && method.IsStatic == (target == null) && method.GetParameters ().Length == args.Length) {
					return method.Invoke (target, Unwrap (args));
				}
			}
			// Object.toString, as Java writes a Boolean or a Locale.
			if (methodName == "toString" && target != null) {
				return target is bool ? target.ToString ().ToLower () : target.ToString ();
			}
			throw new Exception ("java.lang.NoSuchMethodError: " + javaClass.Name + "." + methodName);
		}

		static object[] Unwrap (object[] args)
		{
			object[] values = new object[args.Length];
			for (int i = 0; i < args.Length; i++) {
				AndroidJavaObject javaObject = args [i] as AndroidJavaObject;
				values [i] = javaObject != null ? javaObject.instance : args [i];
			}
			return values;
		}

		static T Return<T> (object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) {
				return value == null ? default(T) : (T)(object)new AndroidJavaObject (value.GetType (), value);
			}
			return (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (JavaClass (className), null)
		{
		}
	}
}
