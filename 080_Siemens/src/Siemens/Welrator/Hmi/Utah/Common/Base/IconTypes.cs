namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Which icon of a type or object is asked for: its node image, or its folder closed or open.
	/// </summary>
	public enum IconTypes
	{
		NodeImage,
		FolderClosed,
		FolderOpen
	}
}
