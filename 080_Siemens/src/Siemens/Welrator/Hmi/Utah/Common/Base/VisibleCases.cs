namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Where a snap-in is asked whether a type shows: in the tree (as root folder, folder or node),
	/// in the context menu, or at runtime.
	/// </summary>
	public enum VisibleCases
	{
		TreeRootFolderVisible,
		TreeFolderVisible,
		TreeNodeVisible,
		ShowContextMenu,
		Runtime
	}
}
