// Stand-in for the Unity engine (not a rebuild): the object model that the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		// The stand-in loads no scenes, so every object already lives until the engine quits.
		public static void DontDestroyOnLoad (Object target)
		{
		}

		public static implicit operator bool (Object obj)
		{
			// Only a null reference is false in this stub, unlike Unity, where a destroyed object
			// is false as well.
			return (object)obj != null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			FrameLoop.objects.Add (this);
		}

		public T AddComponent<T> () where T : Component
		{
			T component = (T)Activator.CreateInstance (typeof(T), true);
			component.name = name;
			component.gameObject = this;
			components.Add (component);
			FrameLoop.Send (component, "Awake");
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return FrameLoop.StartCoroutine (this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			IEnumerator routine = (IEnumerator)FrameLoop.FindMethod (GetType (), methodName).Invoke (this, new object[] {value});
			return FrameLoop.StartCoroutine (this, routine, methodName);
		}

		public void StopCoroutine (string methodName)
		{
			FrameLoop.StopCoroutines (this, methodName);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T> () where T : ScriptableObject
		{
			return (T)Activator.CreateInstance (typeof(T), true);
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Texture2D : Object
	{
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal object waitFor;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float until;

		public WaitForSeconds (float seconds)
		{
			// The wait starts when this is built, unlike Unity, where it starts when it is
			// yielded.
			until = Time.time + seconds;
		}
	}
}
