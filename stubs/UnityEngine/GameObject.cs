// Stand-in for Unity's GameObject: a named object of the scene holding components and, through its
// Transform, children.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> m_Components = new List<Component>();
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Add(m_Transform);
			Host.s_Scene.Add(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public ParticleEmitter particleEmitter
		{
			get { return GetComponent<ParticleEmitter>(); }
		}

		internal void Add(Component component)
		{
			component.m_GameObject = this;
			m_Components.Add(component);
			Host.Awake(component);
		}

		/// <summary>
		/// Adds the components named by [RequireComponent] first, as Unity does.
		/// </summary>
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
			{
				if (GetComponent(required.m_Type) == null)
				{
					AddComponent(required.m_Type);
				}
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			Add(component);
			return component;
		}

		Component GetComponent(Type type)
		{
			return m_Components.Find(c => type.IsInstanceOfType(c) && c.IsAlive());
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// The object's own components first, then its descendants' in order.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject obj, List<T> found) where T : Component
		{
			foreach (Component component in obj.m_Components)
			{
				if (component is T && component.IsAlive())
				{
					found.Add((T)component);
				}
			}
			foreach (Transform child in obj.transform.m_Children)
			{
				Collect(child.gameObject, found);
			}
		}

		/// <summary>
		/// Calls the named method, public or not, on every behaviour of the object, as a message
		/// sent from native code.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component component in m_Components.ToArray())
			{
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null)
				{
					method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { value });
				}
			}
		}

		/// <summary>
		/// Finds the first object of the scene with this name; prefabs are not in the scene.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Host.s_Scene.Find(o => o.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.s_Scene.FindAll(o => o.tag == tag).ToArray();
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed)
			{
				return;
			}
			m_Destroyed = true;
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			m_Transform.Attach(null);
			Host.s_Scene.Remove(this);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type;

		public RequireComponent(Type type)
		{
			m_Type = type;
		}
	}
}
