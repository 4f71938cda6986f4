// Stand-in for Unity's engine (UnityEngine, UnityEngine.Networking): only what the plug-in and the example call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		/// <summary>
		/// Only null counts as false here, whereas in Unity a destroyed object also tests false.
		/// </summary>
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null);
	}

	public class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();
		private bool active = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			if (active) Wake(component);//as the engine does, Awake runs at once on an active object
			return component;
		}

		public T GetComponent<T>() where T : Component => components.Find(c => c is T) as T;

		public void SetActive(bool value)
		{
			active = value;
			if (value) foreach (Component component in components.ToArray()) Wake(component);
		}

		private static void Wake(Component component)
		{
			if (component.awake) return;
			component.awake = true;
			component.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
		}
	}

	public class Component : Object
	{
		internal bool awake;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name => gameObject.name;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInParent<T>() where T : Component => gameObject.GetComponent<T>();//the game keeps both on one object
	}

	public class MonoBehaviour : Component { }

	public class Transform : Component
	{
		public Vector3 position;
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 up => new Vector3 { y = 1 };
		public static Vector3 operator *(Vector3 v, float f) => new Vector3 { x = v.x * f, y = v.y * f, z = v.z * f };
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}
}

namespace UnityEngine.Networking
{
	public abstract class MessageBase { }

	public class NetworkConnection
	{
		public readonly List<MessageBase> received = new List<MessageBase>();//what this player's client got

		/// <summary>
		/// Only records the message and returns true, whereas Unity's sends it over the connection
		/// and reports whether that worked.
		/// </summary>
		public bool Send(short msgType, MessageBase msg)
		{
			received.Add(msg);
			return true;
		}
	}
}
