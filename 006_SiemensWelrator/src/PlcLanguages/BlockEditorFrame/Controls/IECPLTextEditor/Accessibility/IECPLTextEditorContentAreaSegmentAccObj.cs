/*
 * Accessible object for one segment of a content line that reports a fixed description and a name
 * built from its id. It also reports the caret's horizontal pixel offset within the segment's
 * node. CaretLocation reads the caret handler and line tree on each call, so the value follows the
 * live caret.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Accessibility;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
	/// <summary>
	/// Represents a segment of a line of the text content area of a text editor in IEC language
	/// </summary>
	public class IECPLTextEditorContentAreaSegmentAccObj : AbstractEditorContentAreaSegmentAccObj
	{
		#region constants

		private const string c_IECPLTextEditorContentAreaSegmentHeader = "#AD.IEC:IECPLTextEditorSegmentObject[-Unknown]";
		private const string c_IECPLTextEditorContentAreaSegmentName = "IECPLTextEditorSegment ";

		#endregion

		#region properties

		protected PLITextView TextViewCtrl { get; }

		#endregion

		#region public methods

		public IECPLTextEditorContentAreaSegmentAccObj(AccessibleObject owner, PLITextView textViewCtrl,
			IPLINode node, int id) : base(owner, textViewCtrl, node, id)
		{
			TextViewCtrl = textViewCtrl;
		}

		#endregion

		#region override properties
		public override string Description
		{
			get
			{
				StringBuilder description = new StringBuilder();

				description.Append(c_IECPLTextEditorContentAreaSegmentHeader);

				return description.ToString();
			}
		}

		public override string Name
		{
			get
			{
				// An ID of 3 gives "IECPLTextEditorSegment 3".
				return c_IECPLTextEditorContentAreaSegmentName + ID.ToString();
			}
		}
		#endregion

		#region public properties
		/// <summary>
		/// Determines the x-axis position of the caret inside the segment
		/// </summary>
		public int CaretLocation
		{
			get
			{
				ChangeNode rangeNode = TextViewCtrl.CaretHandler.CaretRangeNode;
				// The result is -1 when the caret is in another node. Offset 0 is the start of the
				// node and needs no pixel conversion.
				if (Node != rangeNode.Node)
				{
					return -1;
				}
				if (0 == rangeNode.NodeOffset)
				{
					return 0;
				}

				// The caret position and the node's offset-0 position pass through the same
				// row/column-to-pixel conversion, so their difference is in pixels.
				// absCharacterBegin only serves as the ref slot here and is rebuilt for the second
				// lookup.
				ChangeNode absCharacterBegin = new ChangeNode(rangeNode.Node, rangeNode.NodeOffset,
					ChangeNodeOrientation.Left, ChangeNodeGranularity.Character);
				Point caretVirtRC = TextViewCtrl.ViewLogic.PLTree.GetPositionRCFromRangeNode(rangeNode, false, ref absCharacterBegin);
				Point caretPX = TextViewCtrl.CaretHandler.VirtualRCToPX(caretVirtRC);

				absCharacterBegin = new ChangeNode(rangeNode.Node, 0, ChangeNodeOrientation.Left, ChangeNodeGranularity.Character);
				Point absVirtRCBegin = TextViewCtrl.ViewLogic.PLTree.GetPositionRCFromRangeNode(absCharacterBegin, false, ref absCharacterBegin);
				Point absPXBegin = TextViewCtrl.CaretHandler.VirtualRCToPX(absVirtRCBegin);

				// For example, a node starting at X 40 with the caret at X 64 yields 24.
				return (caretPX.X - absPXBegin.X);
			}
		}
		#endregion
	}
}
