// Stand-in for the Java SDK's result object: what an operation or a button gives back, in its data
// field.
namespace com.lanrario.sdk
{
	public class OperationData
	{
		public readonly string data;

		public OperationData(string data)
		{
			this.data = data;
		}
	}
}
