/*
 * Sets up a type editor with a drop-down edit style and a container control as its editor, both
 * assigned once when the editor is constructed.
 */
using System.Windows.Forms;
using System.Drawing.Design;

using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	public class UIContainerDropDownEditor : HmiUITypeEditor
	{
		public UIContainerDropDownEditor()
		{
			EditorControl = new ContainerControl();
			editStyle = UITypeEditorEditStyle.DropDown;
		}
	}
}
