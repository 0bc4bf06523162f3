namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>
	/// Helpers the tag part imports statically (using static); the files that import it call none
	/// of its members.
	/// </summary>
	public static class XslInternalUtil
	{
	}
}
