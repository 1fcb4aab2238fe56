/*
 * An attribute that only marks methods; its constructor ignores the given type.
 */
using System;

namespace GalneLia
{
	public sealed class MonoPInvokeCallbackAttribute: Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type){}
	}
}
