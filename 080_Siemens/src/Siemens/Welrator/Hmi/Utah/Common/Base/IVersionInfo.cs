namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The version of the engineering a context runs in.
	/// </summary>
	public interface IVersionInfo
	{
	}
}
