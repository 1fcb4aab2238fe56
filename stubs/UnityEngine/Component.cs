// Stand-in for Unity's components: Component, Behaviour, MonoBehaviour with coroutines, Transform
// with its parent hierarchy, and the Renderer, Camera and particle components the scripts switch.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public Renderer renderer
		{
			get { return m_GameObject.renderer; }
		}

		public ParticleSystem particleSystem
		{
			get { return m_GameObject.particleSystem; }
		}

		public ParticleEmitter particleEmitter
		{
			get { return m_GameObject.particleEmitter; }
		}

		public T GetComponent<T>() where T : Component
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentsInChildren<T>();
		}

		internal override bool IsAlive()
		{
			return !m_Destroyed && m_GameObject != null && !m_GameObject.m_Destroyed;
		}

		internal override void DestroyNow()
		{
			m_Destroyed = true;
			m_GameObject.m_Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;
		internal List<IEnumerator> m_Coroutines = new List<IEnumerator>();

		/// <summary>
		/// Runs the routine up to its first yield now; `yield return null` resumes it next frame,
		/// after Update.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				m_Coroutines.Add(routine);
			}
		}

		internal void ResetCopy()
		{
			m_Started = false;
			m_Coroutines = new List<IEnumerator>();
		}
	}

	/// <summary>
	/// World position is the parent's position plus localPosition; rotation and scale are not
	/// carried to children.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
			set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		/// <summary>
		/// Setting the parent keeps the world position.
		/// </summary>
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 world = position;
				Attach(value);
				position = world;
			}
		}

		internal void Attach(Transform newParent)
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = newParent;
			if (newParent != null)
			{
				newParent.m_Children.Add(this);
			}
		}

		/// <summary>
		/// Looks among the direct children only.
		/// </summary>
		public Transform FindChild(string name)
		{
			return m_Children.Find(c => c.gameObject.name == name);
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		public int GetChildCount()
		{
			return m_Children.Count;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// The 2D Toolkit camera shows 1280x720 world units with the origin bottom-left, one unit a
	/// screen pixel.
	/// </summary>
	public class Camera : Behaviour
	{
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	/// <summary>
	/// No particles are drawn: the renderer is not rebuilt.
	/// </summary>
	public class ParticleEmitter : Component
	{
		public void Emit()
		{
		}
	}
}
