using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The editor of the text lists: the text lists in the left grid, the ranges of the selected
	/// list in the right grid.
	/// </summary>
	public class TextListControl : TextImageListControl
	{
		public TextListControl()
			: base(new TextListGridBase(), new TextRangeGrid())
		{
		}
	}
}
