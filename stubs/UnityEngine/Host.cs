// Stand-in for the Unity player loop: the host program (player/) or a test runs the frames, feeds
// the input and types into the on-screen keyboard through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> s_Scene = new List<GameObject>();
		internal static List<Object> s_PendingDestroy = new List<Object>();
		internal static List<Object> s_Kept = new List<Object>();
		static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		/// <summary>
		/// Exceptions thrown by the scripts; as in Unity they are logged and the frame goes on.
		/// </summary>
		public static List<Exception> Exceptions = new List<Exception>();

		public static bool QuitRequested
		{
			get { return Application.s_Quit; }
		}

		public static IEnumerable<GameObject> SceneObjects
		{
			get { return s_Scene.ToArray(); }
		}

		/// <summary>
		/// Takes a built object and its children out of the scene, to serve as a prefab.
		/// </summary>
		public static GameObject Prefab(GameObject obj)
		{
			s_Scene.Remove(obj);
			foreach (Transform child in obj.transform.m_Children)
			{
				Prefab(child.gameObject);
			}
			return obj;
		}

		/// <summary>
		/// Loads an empty scene: every object but those kept by DontDestroyOnLoad goes.
		/// </summary>
		public static void LoadEmptyScene()
		{
			foreach (GameObject obj in s_Scene.ToArray())
			{
				if (obj.transform.parent == null && !s_Kept.Contains(obj))
				{
					obj.DestroyNow();
				}
			}
			Application.s_Quit = false;
		}

		public static void Press(float x, float y)
		{
			Input.s_MousePosition = new Vector3(x, y, 0);
			Input.s_Pressed = true;
			Input.s_Held = true;
		}

		public static void Move(float x, float y)
		{
			Input.s_MousePosition = new Vector3(x, y, 0);
		}

		public static void Release()
		{
			Input.s_Held = false;
		}

		public static void Back()
		{
			Input.s_Back = true;
		}

		/// <summary>
		/// Types into the open on-screen keyboard and closes it; false when none is open.
		/// </summary>
		public static bool TypeText(string text)
		{
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.s_Open;
			if (keyboard == null || !keyboard.active)
			{
				return false;
			}
			keyboard.text = text;
			keyboard.active = false;
			return true;
		}

		/// <summary>
		/// One frame: Start for new enabled behaviours in creation order, then Update, the
		/// coroutines, LateUpdate, the pending Destroys and the screenshots asked for.
		/// </summary>
		public static void RunFrame()
		{
			Time.Advance();
			bool starting = true;
			while (starting)
			{
				starting = false;
				foreach (MonoBehaviour behaviour in Behaviours())
				{
					if (!behaviour.m_Started && behaviour.enabled && behaviour.IsAlive())
					{
						behaviour.m_Started = true;
						Call(behaviour, "Start");
						starting = true;
					}
				}
			}
			List<MonoBehaviour> running = Behaviours().FindAll(b => b.m_Started);
			foreach (MonoBehaviour behaviour in running)
			{
				if (behaviour.enabled && behaviour.IsAlive())
				{
					Call(behaviour, "Update");
				}
			}
			foreach (MonoBehaviour behaviour in running)
			{
				foreach (IEnumerator routine in behaviour.m_Coroutines.ToArray())
				{
					if (behaviour.IsAlive() && !Step(routine))
					{
						behaviour.m_Coroutines.Remove(routine);
					}
				}
			}
			foreach (MonoBehaviour behaviour in running)
			{
				if (behaviour.enabled && behaviour.IsAlive())
				{
					Call(behaviour, "LateUpdate");
				}
			}
			foreach (Object obj in s_PendingDestroy.ToArray())
			{
				obj.DestroyNow();
			}
			s_PendingDestroy.Clear();
			Application.WriteScreenshots();
			Input.s_Pressed = false;
			Input.s_Back = false;
		}

		/// <summary>
		/// Sends a message to every behaviour of the scene, as Unity does on pause and quit.
		/// </summary>
		public static void Broadcast(string method)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				Call(behaviour, method);
			}
		}

		/// <summary>
		/// Awake, as Unity calls it on a behaviour that is added or instantiated.
		/// </summary>
		internal static void Awake(Component component)
		{
			if (component is MonoBehaviour)
			{
				Call((MonoBehaviour)component, "Awake");
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject obj in s_Scene.ToArray())
			{
				foreach (Component component in obj.m_Components.ToArray())
				{
					if (component is MonoBehaviour)
					{
						all.Add((MonoBehaviour)component);
					}
				}
			}
			return all;
		}

		static bool Step(IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				return false;
			}
		}

		static void Call(MonoBehaviour behaviour, string method)
		{
			MethodInfo info;
			string key = behaviour.GetType().FullName + "." + method;
			if (!s_Methods.TryGetValue(key, out info))
			{
				info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				s_Methods[key] = info;
			}
			if (info == null)
			{
				return;
			}
			try
			{
				info.Invoke(behaviour, null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e);
		}
	}
}
