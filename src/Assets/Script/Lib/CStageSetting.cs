/*
 * Declares an empty settings class that has only a parameterless constructor.
 */
namespace AssemblyCSharp
{
	public class CStageSetting
	{
		public CStageSetting()
		{
		}
	}
}
