/*
 * Accessible object for one of the editor's margin areas. Its description key is chosen from the
 * area type name, and its segment children are created as IEC indicator segment objects.
 */
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Accessibility;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
	/// <summary>
	/// Represents the indicator area of a text editor in IEC language
	/// </summary>
	public class IECPLTextEditorIndicatorAreaAccObj : AbstractEditorIndicatorAreaAccObj
	{
		#region public methods
		public IECPLTextEditorIndicatorAreaAccObj(AccessibleObject owner, PLITextView textViewCtrl, string areaTypeName, int id)
			: base (owner, textViewCtrl, areaTypeName, id)
		{
		}
		#endregion

		#region override properties
		public override string Description
		{
			get
			{
				StringBuilder description = new StringBuilder();

				// Only IndicatorOverlay, LineNoOverlay and FoldingOverlay map to a key; any other
				// area name gives an empty description.
				switch (AreaTypeName)
				{
					case "IndicatorOverlay":
					{
						description.Append("#AD.IEC:IECPLTextEditorIndicatorArea");
					}
					break;
					case "LineNoOverlay":
					{
						description.Append("#AD.IEC:IECPLTextEditorLineNumberArea");
					}
					break;
					case "FoldingOverlay":
					{
						description.Append("#AD.IEC:IECPLTextEditorFoldingArea");
					}
					break;
				}

				return description.ToString();
			}
		}
		#endregion

		#region override methods
		/// <summary>
		/// Creates each segment child for a node with the owner and id passed in.
		/// </summary>
		protected override AbstractEditorIndicatorAreaSegmentAccObj CreateIndicatorAreaSegmentObject(AccessibleObject owner, PLITextView textViewCtrl, IPLINode node, int id)
		{
			return new IECPLTextEditorIndicatorAreaSegmentAccObj(owner, textViewCtrl, node, id);
		}
		#endregion
	}
}
