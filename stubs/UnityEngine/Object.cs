// Stand-in for Unity's UnityEngine.Object: names, Unity's null test for destroyed objects,
// Instantiate, Destroy and DestroyImmediate.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		readonly int m_InstanceId = ++s_NextId;
		internal bool m_Destroyed;
		string m_Name = string.Empty;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		internal virtual bool IsAlive()
		{
			return !m_Destroyed;
		}

		// As in Unity, a destroyed object equals null and is false.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || !a.IsAlive();
			bool bNull = (object)b == null || !b.IsAlive();
			if ((object)a == null || (object)b == null)
			{
				return aNull && bNull;
			}
			return a.m_InstanceId == b.m_InstanceId;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		internal Object CopyFields()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_Destroyed = false;
			return copy;
		}

		/// <summary>
		/// Copies a GameObject with its components' field values and its children into the scene.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return Copy((GameObject)original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Copy((GameObject)original, null);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			copy.tag = original.tag;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			if (parent != null)
			{
				copy.transform.Attach(parent);
			}
			foreach (Component component in original.m_Components)
			{
				if (!(component is Transform))
				{
					Component field = (Component)component.CopyFields();
					if (field is MonoBehaviour)
					{
						((MonoBehaviour)field).ResetCopy();
					}
					copy.Add(field);
				}
			}
			foreach (Transform child in original.transform.m_Children)
			{
				Copy(child.gameObject, copy.transform);
			}
			return copy;
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				Host.s_PendingDestroy.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null)
			{
				obj.DestroyNow();
			}
		}

		/// <summary>
		/// Keeps the object when the host loads a new scene.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			Host.s_Kept.Add(obj);
		}

		internal virtual void DestroyNow()
		{
			m_Destroyed = true;
		}

		public override bool Equals(object o)
		{
			return o is Object && this == (Object)o;
		}

		public override int GetHashCode()
		{
			return m_InstanceId;
		}
	}
}
