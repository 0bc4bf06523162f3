namespace Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI
{
	/// <summary>
	/// A view whose contents can be searched (find).
	/// </summary>
	public interface IFindReplaceBase
	{
	}
}
