using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The editor of the image cells TextImageCellPainter draws: the cell's property is edited with
	/// its UI type editor (the image picker).
	/// </summary>
	public class TextImageCellEditor : UITypeCellEditor
	{
		public TextImageCellEditor(IContext context)
			: base(context)
		{
		}
	}
}
