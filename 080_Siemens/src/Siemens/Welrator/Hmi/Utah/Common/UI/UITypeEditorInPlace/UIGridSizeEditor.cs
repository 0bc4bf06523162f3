/*
 * An in-place editor whose editor control, and every copy it hands out, is a new GridSizeControl,
 * with no border.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// UIGridSizeEditor
	/// </summary>
	public class UIGridSizeEditor : UIInPlaceControlBase
	{
		#region Construction and Destruction

		/// <summary>
		/// constructor
		/// </summary>
		public UIGridSizeEditor()
		{
			borderStyle = BorderStyle.None;
			EditorControl = new GridSizeControl();
		}
		#endregion

		#region Public and Internals methods
		/// <summary>
		/// Copy
		/// </summary>
		/// <returns></returns>
		public override Control Copy()
		{
			// Each call returns a separate new control, not the EditorControl set in the
			// constructor.
			return new GridSizeControl();
		}
		#endregion
	}
}
