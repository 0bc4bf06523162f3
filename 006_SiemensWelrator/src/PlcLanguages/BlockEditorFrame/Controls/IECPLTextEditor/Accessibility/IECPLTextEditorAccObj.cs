/*
 * Builds the accessibility tree for the IEC text editor by overriding the base class hooks that
 * fill a child list. Each hook appends overlay objects only for the parts of the editor that are
 * currently switched on, and gives each one the current childList.Count. That count equals the
 * slot the new child takes in the list. The info and info-details hooks pick at most one mode,
 * with debug first, then absolute info, then comments. Both do nothing when the editor is not an
 * IECPLTextEditor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Accessibility;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Common;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
	/// <summary>
	/// Accessible object of the IEC text editor.
	/// </summary>
	public class IECPLTextEditorAccObj : AbstractEditorAccObj
	{
		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="textViewCtrl"></param>
		/// <param name="logic"></param>
		public IECPLTextEditorAccObj(PLITextView textViewCtrl, IPLLogic logic)
			: base(textViewCtrl, logic)
		{
		}

		/// <summary>
		/// Gets the description of delta object
		/// </summary>
		public override string Description
		{
			get
			{
				CheckForInvalidUIElement();
				return "#AD.IEC:IECPLTextEditor";
			}
		}


		/// <summary>
		/// Gets the name of the delta object
		/// </summary>
		public override string Name
		{
			get
			{
				CheckForInvalidUIElement();
				// Falls back to the control's Name only when AccessibleName is null; an empty
				// AccessibleName is returned as it is.
				return Owner.AccessibleName ?? Owner.Name;
			}
		}

		/// <summary>
		/// Creates indicator area accessible objects.
		/// </summary>
		/// <param name="childList"></param>
		/// <param name="owner"></param>
		/// <param name="textViewCtrl"></param>
		protected override void CreateIndicatorAreaObjects(IList<AccessibleObject> childList, AccessibleObject owner, PLITextView textViewCtrl)
		{
			// The order of these checks fixes the child order: indicator, line numbers, folding.
			// For example, with only line numbers and folding shown and n children already
			// present, they get indices n and n+1.
			if (TextEditor.ShowIndicator == true)
			{
				childList.Add(new IECPLTextEditorIndicatorAreaAccObj(this, TextEditor, "IndicatorOverlay", childList.Count));
			}
			if (TextEditor.ShowLinenumbers)
			{
				childList.Add(new IECPLTextEditorIndicatorAreaAccObj(this, TextEditor, "LineNoOverlay", childList.Count));
			}
			if (TextEditor.ShowFolding)
			{
				childList.Add(new IECPLTextEditorIndicatorAreaAccObj(this, TextEditor, "FoldingOverlay", childList.Count));
			}
		}

		/// <summary>
		/// Creates details info area accessible objects.
		/// </summary>
		/// <param name="childList"></param>
		/// <param name="owner"></param>
		/// <param name="textViewCtrl"></param>
		protected override void CreateInfoDetailsAreaObjects(IList<AccessibleObject> childList, AccessibleObject owner, PLITextView textViewCtrl)
		{
			// Only the IEC editor exposes caret, tree and mode data, so other editors get no
			// detail overlays.
			IECPLTextEditor iecplTextEditor = TextEditor as IECPLTextEditor;
			if (iecplTextEditor == null)
			{
				return;
			}

			// Zeile des Carets
			int iLineNo = iecplTextEditor.CaretHandler.CaretPositionRC.Y;

			// logische Zeilennummern
			int iLogNo = iecplTextEditor.ViewLogic.PLTree.GetLogicalLineNo(iLineNo);

			// find first logical node
			IPLINode node = iecplTextEditor.ViewLogic.PLTree.FirstVisibleNodeOfLine(iLineNo);

			// A logical line number of -1 or no visible node on the caret's line means there are
			// no details to expose.
			if (iLogNo > -1 && node != null)
			{
				// The mode priority is the same as in CreateInfoAreaObjects, so the details
				// overlay always matches the kind of info overlay that was added.
				if (iecplTextEditor.DebugMode)
				{
					List<ITEDebugElement> rList = iecplTextEditor.DebugManager.GetDebugDetailNodes(iLineNo);
					// A details overlay is added only when the caret line has more than one entry
					// and its first visible node has no gap. With zero or one entry, nothing is
					// added.
					if (rList.Count > 1 && !node.HasGap)
					{

						childList.Add(new IECPLTextEditorInfoDetailsAreaAccObj(this, iecplTextEditor, "DebugDetailsOverlay", childList.Count));
					}
				}
				else if (iecplTextEditor.AbsolutInfoMode)
				{
					List<ITEAbsolutInfoNode> rList = iecplTextEditor.GetSymAbsDetailNodes(iLineNo);
					if (rList.Count > 1 && !node.HasGap)
					{
						childList.Add(new IECPLTextEditorInfoDetailsAreaAccObj(this, iecplTextEditor, "AbsolutInfoDetailsOverlay", childList.Count));
					}
				}
				else if (iecplTextEditor.CommentMode != ShowTagCommentsValues.None)
				{
					List<ITEAbsolutInfoNode> rList = iecplTextEditor.GetCommentDetailNodes(iLineNo);
					if (rList.Count > 1 && !node.HasGap)
					{
						childList.Add(new IECPLTextEditorInfoDetailsAreaAccObj(this, iecplTextEditor, "CommentDetailsOverlay", childList.Count));
					}
				}
			}
		}

		/// <summary>
		/// Create accessible objects of info areas.
		/// </summary>
		/// <param name="childList"></param>
		/// <param name="owner"></param>
		/// <param name="textViewCtrl"></param>
		protected override void CreateInfoAreaObjects(IList<AccessibleObject> childList, AccessibleObject owner, PLITextView textViewCtrl)
		{
			IECPLTextEditor iecplTextEditor = TextEditor as IECPLTextEditor;
			if (iecplTextEditor == null)
			{
				return;
			}

			// The modes are exclusive here, so at most one info overlay is appended, and none when
			// no mode is active.
			if (iecplTextEditor.DebugMode)
			{
				childList.Add(new IECPLTextEditorInfoAreaAccObj(this, iecplTextEditor, "DebugOverlay", childList.Count));
			}
			else if (iecplTextEditor.AbsolutInfoMode)
			{
				childList.Add(new IECPLTextEditorInfoAreaAccObj(this, iecplTextEditor, "AbsolutInfoOverlay", childList.Count));
			}
			else if (iecplTextEditor.CommentMode != ShowTagCommentsValues.None)
			{
				childList.Add(new IECPLTextEditorInfoAreaAccObj(this, iecplTextEditor, "CommentOverlay", childList.Count));
			}
		}

		/// <summary>
		/// Creates content area accessible objects.
		/// </summary>
		/// <param name="childList"></param>
		/// <param name="owner"></param>
		/// <param name="textViewCtrl"></param>
		protected override void CreateContentAreaObject(IList<AccessibleObject> childList, AccessibleObject owner, PLITextView textViewCtrl)
		{
			// The overlays are created with this as their parent, but the content area gets the
			// owner argument the caller passed in. It is added unconditionally.
			childList.Add(new IECPLTextEditorContentAreaAccObj(owner, textViewCtrl, childList.Count));
		}
	}
}
