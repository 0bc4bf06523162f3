namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Which name of a type a snap-in gives: the usual one, the name of its folder or the name of
	/// an instance.
	/// </summary>
	public enum NameCases
	{
		Default,
		FolderName,
		InstanceName
	}
}
