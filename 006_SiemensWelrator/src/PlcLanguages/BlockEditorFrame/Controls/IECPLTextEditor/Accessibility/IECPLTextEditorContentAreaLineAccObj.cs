/*
 * Accessible object for one line of the editor's text content. It gives the line an IEC
 * description and a name built from its last node's line number, and it creates IEC segment
 * objects as its children.
 */
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Accessibility;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
	/// <summary>
	/// Represents a line of the text content area of a text editor in IEC language
	/// </summary>
	public class IECPLTextEditorContentAreaLineAccObj : AbstractEditorContentAreaLineAccObj
	{
		#region public methods
		public IECPLTextEditorContentAreaLineAccObj(AccessibleObject owner, PLITextView textViewCtrl, IPLINode lastNode, int id)
			: base(owner, textViewCtrl, lastNode, id)
		{
		}
		#endregion

		#region override properties
		public override string Description
		{
			get
			{
				// The node check runs before the details are read. The result is the key, then a
				// semicolon, then the base class details.
				CheckForInvalidNode();
				StringBuilder description = new StringBuilder("#AD.IEC:IECPLTextEditorLineObject");
				description.Append(";");
				description.Append(DescriptionDetails);

				return description.ToString();
			}
		}

		public override string Name
		{
			get
			{
				CheckForInvalidNode();
				// Returns null when no last node remains after the check; a line number of 12
				// gives "IECPLTextEditorLine 12".
				if (null != LastNode)
				{
					return "IECPLTextEditorLine " + LastNode.LineNumber.ToString();
				}

				return null;
			}
		}
		#endregion

		#region override methods
		/// <summary>
		/// Each segment child is created as an IECPLTextEditorContentAreaSegmentAccObj for the
		/// given node and id.
		/// </summary>
		protected override AbstractEditorContentAreaSegmentAccObj CreateContentAreaSegmentObject(AccessibleObject owner, PLITextView textViewCtrl, IPLINode node, int id)
		{
			return new IECPLTextEditorContentAreaSegmentAccObj(owner, textViewCtrl, node, id);
		}
		#endregion
	}
}
