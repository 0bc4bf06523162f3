/*
 * An in-place editor that sets a HexBinDecControl as its own editor control and hands out a new
 * HexBinDecControl from Copy, with no border.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// UIHexBinDecEditor
	/// </summary>
	public class UIHexBinDecEditor : UIInPlaceControlBase
	{
		#region Construction and Destruction

		/// <summary>
		/// constructor
		/// </summary>
		public UIHexBinDecEditor()
		{
			borderStyle = BorderStyle.None;
			EditorControl = new HexBinDecControl();
		}
		#endregion

		#region Public and Internals methods
		/// <summary>
		/// Copy
		/// </summary>
		/// <returns></returns>
		public override Control Copy()
		{
			// Returns a separate instance on each call rather than the EditorControl set in the
			// constructor.
			return new HexBinDecControl();
		}
		#endregion
	}
}
