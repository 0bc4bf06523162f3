namespace Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI
{
	/// <summary>
	/// A grid view whose cells can be searched and replaced.
	/// </summary>
	public interface IFindReplaceGrid : IFindReplaceBase
	{
	}
}
