/*
 * Computes the foreground and background colors of one segment in a row of an editor info overlay,
 * such as the debug or comment column, for accessibility clients. A derived object supplies the
 * editor, the visible row and a segment kind at construction. Both color methods read those values
 * together with the editor's current draw settings, caret and line tree on every call, so their
 * results follow the live editor. Debug-dependent colors come from the element that
 * GetDebugElementOfCurrentLine finds for the row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
	public abstract class AbstractIECPLTextEditorInfoSegmentAccObj : AccessibleObject
	{
		#region properties

		protected int VisibleLineNumber { get; private set; }
		protected IECPLTextEditor TextViewCtrl { get; private set; }
		protected string SegmentTypeName { get; private set; }

		#endregion

		#region construction or destruction

		/// <summary>
		/// Only the editor is checked, and a null editor throws ArgumentNullException; the row
		/// number and segment kind are stored as given.
		/// </summary>
		protected AbstractIECPLTextEditorInfoSegmentAccObj(IECPLTextEditor textViewCtrl, int visibleLineNumber,
			string segmentTypeName)
		{
			if (textViewCtrl == null)
			{
				throw new ArgumentNullException(nameof(textViewCtrl));
			}

			TextViewCtrl = textViewCtrl;
			VisibleLineNumber = visibleLineNumber;
			SegmentTypeName = segmentTypeName;
		}

		#endregion

		#region methods

		protected ITEDebugElement GetDebugElementOfCurrentLine()
		{
			ITEDebugElement TEDebugElement = null;

			int delta = 0;
			int lineNoCounter = VisibleLineNumber;

			// Rows whose logical number is -1 are walked up to the nearest row above that has one,
			// counting the steps in delta. For example, if rows 7 and 6 map to -1 and row 5 is
			// mapped, the walk ends with lineNoCounter 5 and delta 2.
			while (-1 == TextViewCtrl.ViewLogic.PLTree.GetLogicalLineNo(lineNoCounter) && -1 < lineNoCounter)
			{
				--lineNoCounter;
				++delta;
			}

			if (-1 < lineNoCounter)
			{
				List<ITEDebugElement> detailList = TextViewCtrl.DebugManager.GetDebugDetailNodes(lineNoCounter);
				// The step count picks the detail entry, so delta 2 returns index 2 only when the
				// row has at least three detail nodes; otherwise the result is null.
				if (detailList.Count > delta)
				{
					TEDebugElement = detailList[delta];
				}
			}

			return TEDebugElement;
		}

		protected Color DetermineTextColor(string areaTypeName)
		{
			// The draw settings must be IECPLTextEditorDrawSettings, or the cast throws
			// InvalidCastException. The active info color is the default for every area.
			Color retVal = ((IECPLTextEditorDrawSettings)TextViewCtrl.DrawSettings).InfoActiveForeColor;

			if (areaTypeName == "DebugOverlay" ||
			    areaTypeName == "DebugDetailsOverlay")
			{
				ITEDebugElement TEDebugElement = GetDebugElementOfCurrentLine();
				if (null != TEDebugElement)
				{
					if (DebugOverlay.UseInactiveForeColor(TEDebugElement))
					{
						retVal = ((IECPLTextEditorDrawSettings)TextViewCtrl.DrawSettings).InfoInactiveForeColor;
					}

					// Only Name segments use the element's own color, and only when it isn't
					// Color.Empty; it then overrides the inactive color chosen above.
					if (SegmentTypeName == "Name")
					{
						retVal = TEDebugElement.ForeColor != Color.Empty
							? TEDebugElement.ForeColor
							: retVal;
					}
				}
			}

			return retVal;
		}

		protected Color DetermineBackColor(string areaTypeName)
		{
			Color retVal = Color.White;

			// Indicator uses its own back color on every row, and segment kinds not listed keep
			// White.
			switch (SegmentTypeName)
			{
				case "Indicator":
					retVal = TextViewCtrl.DrawSettings.DetailsOverlayIndicatorBackColor;
					break;
				case "Value":
				case "Force":
				case "Name":
				case "Absolut":
				case "Comment":
					if (SegmentTypeName == "Value" &&
					    (areaTypeName == "DebugOverlay" ||
					     areaTypeName == "DebugDetailsOverlay"))
					{
						ITEDebugElement debugElement = GetDebugElementOfCurrentLine();
						if (null != debugElement)
						{
							ITEDebugItem debugItem = debugElement.DebugItem;
							retVal = debugItem.BackColor.IsEmpty
								? TextViewCtrl.DrawSettings.DetailsOverlayBackColor
								: debugItem.BackColor;
							// A Value segment in a debug area that has an element uses the item's
							// back color, or the overlay color when that is empty, and skips the
							// cursor-line check below.
							break;
						}
					}

					int vLineNo = VisibleLineNumber;
					int lineNo = TextViewCtrl.ViewLogic.PLTree.GetLogicalLineNo(vLineNo);

					// Uses the same upward walk as GetDebugElementOfCurrentLine, leaving lineNo at
					// the logical number of the nearest mapped row.
					for (; -1 == lineNo && -1 < vLineNo;
					     --vLineNo, lineNo = TextViewCtrl.ViewLogic.PLTree.GetLogicalLineNo(vLineNo))
					{
						/* nothing to do -> walk up */
					}

					retVal = TextViewCtrl.DrawSettings.DetailsOverlayBackColor;

					// The cursor-line color replaces the overlay color only when the editor shows
					// an active cursor line and the caret row equals the resolved logical number.
					if (lineNo == TextViewCtrl.CaretHandler.CaretPositionRC.Y &&
					    TextViewCtrl.HasActiveCursorLine)
					{
						retVal = TextViewCtrl.ActiveCursorLineColor;
					}

					break;
			}

			return retVal;
		}

		#endregion
	}
}
