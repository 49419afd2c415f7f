// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform,
// as the Hokm scripts use them. Nothing is drawn; the frame loop is in Engine.cs.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool active = true;

		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.Register(this);
		}

		public bool activeSelf { get { return active; } }

		public void SetActive(bool value)
		{
			active = value;
			if (value)
				Engine.AwakeComponents(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			// During Engine.Build, Awake waits for the build to end; Unity's AddComponent runs
			// Awake before returning.
			Engine.Added(component);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in components)
				if (component is T found && !component.destroyed)
					return found;
			return null;
		}

		public static GameObject Find(string name) { return Engine.Find(name); }

		// Calls the named method on every script of this object, as UnitySendMessage does.
		public void SendMessage(string methodName, object value)
		{
			// A method no component has is silently skipped; Unity's SendMessage by default logs
			// an error in that case.
			foreach (Component component in components.ToArray())
			{
				var method = component.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if (method != null && !component.destroyed)
					Engine.Invoke(component, method, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		// No parent-child composition: position and localPosition are the same place.
		public Vector3 position;
		public Vector3 eulerAngles;
		public Vector3 localScale = Vector3.one;
		public Transform parent { get; private set; }

		public Vector3 localPosition { get { return position; } set { position = value; } }

		public void SetParent(Transform newParent) { parent = newParent; }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		public static void print(object message) { Debug.Log(message); }
	}
}
