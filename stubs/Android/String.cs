// Stand-in for Java's java.lang.String, as the Android bridge builds it from a C# string.
namespace java.lang
{
	public class String
	{
		readonly string m_Value;

		public String(string value)
		{
			m_Value = value;
		}

		public override string ToString()
		{
			return m_Value;
		}
	}
}
