/*
 * Accessible object for the editor's text content area that reports a fixed localization key as
 * its description. Its factory override makes the inherited child handling produce IEC line
 * objects.
 */
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Accessibility;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
	/// <summary>
	/// Represents the text content area of a text editor in IEC language
	/// </summary>
	public class IECPLTextEditorContentAreaAccObj : AbstractEditorContentAreaAccObj
	{
		#region public methods
		public IECPLTextEditorContentAreaAccObj(AccessibleObject owner, PLITextView textViewCtrl, int id)
			: base(owner, textViewCtrl, id)
		{
		}
		#endregion

		#region override properties
		public override string Description
		{
			get
			{
				// The description is the same constant key on every call.
				StringBuilder description = new StringBuilder("#AD.IEC:IECPLTextEditorTextArea");
				return description.ToString();
			}
		}
		#endregion

		#region override methods
		/// <summary>
		/// Each line child is created as an IECPLTextEditorContentAreaLineAccObj with the given
		/// owner, node and id.
		/// </summary>
		protected override AbstractEditorContentAreaLineAccObj CreateContentAreaLineObject(AccessibleObject owner, PLITextView textViewCtrl, IPLINode node, int id)
		{
			return new IECPLTextEditorContentAreaLineAccObj(owner, textViewCtrl, node, id);
		}
		#endregion
	}
}
