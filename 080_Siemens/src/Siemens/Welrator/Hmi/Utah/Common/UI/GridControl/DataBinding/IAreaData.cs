namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// The cells of an area of a grid's data.
	/// </summary>
	public interface IAreaData
	{
		AreaDescription ContainedArea { get; set; }
		CellDescription this[string colIdent, object rowIdent] { get; set; }
	}
}
