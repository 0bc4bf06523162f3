/*
 * Grid row contract: the wrapped data item, its row header text, and cloning.
 */
namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.Common
{
	internal interface IBaseGridDataItem
	{
		object DataItem { get; }

		string RowHeader { get; }

		object Clone();
	}
}
