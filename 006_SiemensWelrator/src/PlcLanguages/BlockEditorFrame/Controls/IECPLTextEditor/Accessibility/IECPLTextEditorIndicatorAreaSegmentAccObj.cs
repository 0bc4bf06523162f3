/*
 * Accessible object for one segment of a margin line. It describes itself by the area type of its
 * parent and names itself from its id.
 */
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Accessibility;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
	/// <summary>
	/// Represents a segment of a line of the indicator area of a text editor in IEC language
	/// </summary>
	public class IECPLTextEditorIndicatorAreaSegmentAccObj : AbstractEditorIndicatorAreaSegmentAccObj
	{
		#region public methods
		public IECPLTextEditorIndicatorAreaSegmentAccObj(AccessibleObject owner, PLITextView textViewCtrl, IPLINode lastNode, int id)
			: base(owner, textViewCtrl, lastNode, id)
		{
		}
		#endregion

		#region override properties
		public override string Description
		{
			get
			{
				StringBuilder description = new StringBuilder();

				// If the parent isn't an indicator area object, or its area name matches none of
				// the three cases, the description is empty.
				if (Parent is AbstractEditorIndicatorAreaAccObj parent)
				{
					switch (parent.AreaTypeName)
					{
						case "IndicatorOverlay":
						{
							description.Append("#AD.IEC:IECPLTextEditorSegmentObject[-Indicator]");
							description.Append(";");
							// Only indicator segments append the base description details after a
							// semicolon; line-number and folding segments give the key alone.
							description.Append(DescriptionDetails);
						}
						break;
						case "LineNoOverlay":
						{
							description.Append("#AD.IEC:IECPLTextEditorSegmentObject[-LineNumber]");
						}
						break;
						case "FoldingOverlay":
						{
							description.Append("#AD.IEC:IECPLTextEditorSegmentObject[-Folding]");
						}
						break;
					}
				}

				return description.ToString();
			}
		}

		public override string Name
		{
			get
			{
				// An ID of 5 gives "IECPLTextEditorSegment 5", the same form that content segments
				// use.
				return "IECPLTextEditorSegment " + ID.ToString();
			}
		}
		#endregion
	}
}
