namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How an object is copied.
	/// </summary>
	public enum CopyOptions
	{
		Default,
		CopyProperties,
		DisableUndo,
		GetId,
		Local,
		NewId,
		OverwriteTarget,
		Paste,
		Silent,
		TopLevel
	}
}
