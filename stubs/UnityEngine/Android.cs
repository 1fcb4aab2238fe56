// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJNI, AndroidJNIHelper). A Java class name leads to the C# class of the same full name
// under stubs/ (inner classes after '$'); calls, fields and proxy callbacks go by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic;
		internal object m_Object;
		internal Type m_Class;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Class = JavaClass(className);
			m_Object = Activator.CreateInstance(m_Class, ToJava(args));
		}

		internal AndroidJavaObject()
		{
		}

		internal AndroidJavaObject(object javaObject)
		{
			m_Object = javaObject;
			m_Class = javaObject.GetType();
		}

		internal static Type JavaClass(string className)
		{
			Type type = typeof(AndroidJavaObject).Assembly.GetType(className.Replace('$', '+'));
			if (type == null)
			{
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			}
			return type;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(m_Object, m_Class, methodName, ToJava(args), BindingFlags.Instance);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return ToUnity<T>(Invoke(m_Object, m_Class, methodName, ToJava(args), BindingFlags.Instance));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(null, m_Class, methodName, ToJava(args), BindingFlags.Static);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return ToUnity<T>(Invoke(null, m_Class, methodName, ToJava(args), BindingFlags.Static));
		}

		public T Get<T>(string fieldName)
		{
			return ToUnity<T>(m_Class.GetField(fieldName, Members | BindingFlags.Instance).GetValue(m_Object));
		}

		public T GetStatic<T>(string fieldName)
		{
			return ToUnity<T>(m_Class.GetField(fieldName, Members | BindingFlags.Static).GetValue(null));
		}

		public IntPtr GetRawClass()
		{
			return AndroidJNI.Handle(m_Class);
		}

		public IntPtr GetRawObject()
		{
			return AndroidJNI.Handle(m_Object);
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Java receives the objects behind the wrappers; a proxy is its own Java object.
		/// </summary>
		internal static object[] ToJava(object[] args)
		{
			object[] javaArgs = new object[args == null ? 1 : args.Length];
			for (int i = 0; args != null && i < args.Length; i++)
			{
				AndroidJavaObject wrapper = args[i] as AndroidJavaObject;
				javaArgs[i] = wrapper != null ? wrapper.m_Object : args[i];
			}
			return javaArgs;
		}

		internal static T ToUnity<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject) && value != null && !(value is AndroidJavaObject))
			{
				value = new AndroidJavaObject(value);
			}
			return (T)value;
		}

		/// <summary>
		/// Picks the method of that name whose parameters take the arguments, so overloads work.
		/// </summary>
		internal static object Invoke(object target, Type type, string methodName, object[] args, BindingFlags kind)
		{
			foreach (MethodInfo method in type.GetMethods(Members | kind))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name != methodName || parameters.Length != args.Length)
				{
					continue;
				}
				object[] converted = new object[args.Length];
				bool fits = true;
				for (int i = 0; i < args.Length; i++)
				{
					Type to = parameters[i].ParameterType;
					converted[i] = to == typeof(AndroidJavaObject) && args[i] != null && !(args[i] is AndroidJavaObject) ? new AndroidJavaObject(args[i]) : args[i];
					fits &= converted[i] == null ? !to.IsValueType : to.IsInstanceOfType(converted[i]);
				}
				if (fits)
				{
					try
					{
						return method.Invoke(target, converted);
					}
					catch (TargetInvocationException e)
					{
						throw e.InnerException;
					}
				}
			}
			throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			m_Class = JavaClass(className);
		}
	}

	/// <summary>
	/// Implements a Java interface in C#: Java calls it back by method name, public or not.
	/// </summary>
	public class AndroidJavaProxy : AndroidJavaObject
	{
		public readonly string javaInterface;

		public AndroidJavaProxy(string javaInterface)
		{
			this.javaInterface = javaInterface;
			m_Object = this;
			m_Class = GetType();
		}

		public virtual object Invoke(string methodName, object[] args)
		{
			return Invoke(this, GetType(), methodName, args, BindingFlags.Instance);
		}

		/// <summary>
		/// Java's equals: true when the Java object behind the wrapper is this proxy.
		/// </summary>
		public bool equals(AndroidJavaObject obj)
		{
			return obj != null && obj.m_Object == m_Object;
		}
	}

	public struct jvalue
	{
		public IntPtr l;
	}

	/// <summary>
	/// Raw handles are indexes into one table of Java objects, classes and method ids.
	/// </summary>
	public static class AndroidJNI
	{
		static List<object> s_Handles = new List<object>();

		internal static IntPtr Handle(object value)
		{
			s_Handles.Add(value);
			return new IntPtr(s_Handles.Count);
		}

		internal static object FromHandle(IntPtr handle)
		{
			return handle == IntPtr.Zero ? null : s_Handles[handle.ToInt32() - 1];
		}

		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			object target = FromHandle(obj);
			object[] javaArgs = Array.ConvertAll(args, a => FromHandle(a.l));
			return Handle(AndroidJavaObject.Invoke(target, target.GetType(), (string)FromHandle(methodID), javaArgs, BindingFlags.Instance));
		}
	}

	public static class AndroidJNIHelper
	{
		/// <summary>
		/// The method id names the method; the signature is not needed to find it.
		/// </summary>
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
		{
			return AndroidJNI.Handle(methodName);
		}

		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			object[] javaArgs = AndroidJavaObject.ToJava(args);
			jvalue[] values = new jvalue[javaArgs.Length];
			for (int i = 0; i < javaArgs.Length; i++)
			{
				values[i].l = AndroidJNI.Handle(javaArgs[i]);
			}
			return values;
		}
	}
}
