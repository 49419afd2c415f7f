// Stand-in for the Unity engine's player loop: scenes built in code by the host, Awake, Start and Update,
// coroutines, a fixed-step clock, messages from outside (device, SDK callbacks, input) and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameTime = 0.02f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Queue<Action> messages = new Queue<Action>();
		static readonly HashSet<KeyCode> keysNextFrame = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static int building;
		static string levelToLoad;
		internal static long frame;

		public static string loadedLevel { get; private set; }
		public static readonly List<Exception> exceptions = new List<Exception>();

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Builds objects as a loaded scene has them: every field is set before any Awake runs.
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0)
				foreach (GameObject gameObject in objects.ToArray())
					AwakeComponents(gameObject);
		}

		public static void LoadLevel(string name) { levelToLoad = name; }

		public static void LoadNow(string name)
		{
			levelToLoad = null;
			foreach (GameObject gameObject in objects.ToArray())
				if (!gameObject.keepOnLoad)
					Destroy(gameObject);
			Cleanup();
			loadedLevel = name;
			Build(scenes[name]);
		}

		// Destroys everything, kept objects too, and forgets the clock and PlayerPrefs' cache: a new start.
		public static void Reset()
		{
			foreach (GameObject gameObject in objects.ToArray())
				Destroy(gameObject);
			Cleanup();
			messages.Clear();
			keysNextFrame.Clear();
			keysDown.Clear();
			exceptions.Clear();
			levelToLoad = null;
			loadedLevel = null;
			frame = 0;
			PlayerPrefs.Forget();
		}

		public static void PressKey(KeyCode key) { keysNextFrame.Add(key); }

		public static void Post(Action message) { messages.Enqueue(message); }

		public static void Step()
		{
			frame++;
			keysDown.Clear();
			keysDown.UnionWith(keysNextFrame);
			keysNextFrame.Clear();
			while (messages.Count > 0)
				Call(messages.Dequeue());

			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				if (Runs(behaviour) && !behaviour.started)
				{
					behaviour.started = true;
					Invoke(behaviour, "Start");
				}
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				if (Runs(behaviour) && behaviour.started)
					Invoke(behaviour, "Update");

			int count = coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine coroutine = coroutines[i];
				if (coroutine.owner.destroyed)
					coroutine.done = true;
				if (!coroutine.done && coroutine.Ready())
					Advance(coroutine);
			}
			Cleanup();
			if (levelToLoad != null)
				LoadNow(levelToLoad);
		}

		static bool Runs(MonoBehaviour behaviour)
		{
			// Checks activeSelf because there is no hierarchy here; Unity also stops scripts whose
			// parent is inactive.
			return !behaviour.destroyed && behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeSelf;
		}

		internal static void Register(GameObject gameObject) { objects.Add(gameObject); }

		internal static void Added(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				behaviours.Add(behaviour);
				if (building == 0)
					AwakeComponents(component.gameObject);
			}
		}

		internal static void AwakeComponents(GameObject gameObject)
		{
			if (building > 0 || !gameObject.activeSelf || gameObject.destroyed)
				return;
			foreach (Component component in gameObject.components.ToArray())
				if (component is MonoBehaviour behaviour && !behaviour.awoken && !behaviour.destroyed)
				{
					behaviour.awoken = true;
					Invoke(behaviour, "Awake");
				}
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
			gameObject.keepOnLoad = true;
		}

		internal static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			// Takes effect at once, so the object compares equal to null and its coroutines are
			// not advanced again; Unity keeps a destroyed object until after the current Update
			// loop.
			obj.destroyed = true;
			if (obj is GameObject gameObject)
				foreach (Component component in gameObject.components)
					component.destroyed = true;
			else if (obj is Component component)
				component.gameObject.components.Remove(component);
		}

		/// <summary>
		/// Matches the whole name only; Unity's GameObject.Find also takes a path through the
		/// hierarchy, split by '/'.
		/// </summary>
		internal static GameObject Find(string name)
		{
			foreach (GameObject gameObject in objects)
				if (!gameObject.destroyed && gameObject.activeSelf && gameObject.name == name)
					return gameObject;
			return null;
		}

		internal static T FindComponent<T>() where T : Component
		{
			foreach (GameObject gameObject in objects)
				if (!gameObject.destroyed && gameObject.GetComponent<T>() is T found)
					return found;
			return null;
		}

		static void Cleanup()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(owner, routine);
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in coroutines)
				if (coroutine.owner == owner)
					coroutine.done = true;
		}

		static void Advance(Coroutine coroutine)
		{
			bool more = false;
			Call(() => more = coroutine.routine.MoveNext());
			if (more)
				coroutine.WaitFor(coroutine.routine.Current);
			else
				coroutine.done = true;
		}

		// Awake, Start and Update of each script type, looked up once.
		static readonly Dictionary<(Type, string), MethodInfo> messageMethods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Unlike Unity, no other message such as OnEnable, OnDisable, OnDestroy, LateUpdate or
		/// FixedUpdate is ever called, since only these three names reach here.
		/// </summary>
		static void Invoke(MonoBehaviour behaviour, string methodName)
		{
			MethodInfo method;
			if (!messageMethods.TryGetValue((behaviour.GetType(), methodName), out method))
			{
				for (Type type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
					method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messageMethods[(behaviour.GetType(), methodName)] = method;
			}
			if (method != null)
				Invoke(behaviour, method);
		}

		internal static void Invoke(object target, MethodInfo method, params object[] args)
		{
			Call(() =>
			{
				try { method.Invoke(target, method.GetParameters().Length == 0 ? null : args); }
				catch (TargetInvocationException e) { throw e.InnerException; }
			});
		}

		// As in Unity, an exception in a script is logged and the frame goes on.
		static void Call(Action action)
		{
			try { action(); }
			catch (Exception e)
			{
				exceptions.Add(e);
				Debug.Log(e);
			}
		}
	}
}
