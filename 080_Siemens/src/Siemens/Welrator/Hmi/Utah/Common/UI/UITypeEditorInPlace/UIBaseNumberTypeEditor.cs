using System.Windows.Forms;
using System.Drawing.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services.Interfaces;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Number editor with no border that edits through a SingleLineTextControl; Copy returns a
	/// fresh instance of that control.
	/// </summary>
	public class UIBaseNumberTypeEditor : UIInPlaceControlBase
	{
		public UIBaseNumberTypeEditor()
		{
			//The control must not have a border because it's not possible to
			//move the border to the parent
			borderStyle = BorderStyle.None;
			EditorControl = new SingleLineTextControl(true);
		}

		public override Control Copy()
		{
			return new SingleLineTextControl(true);
		}
	}
}
