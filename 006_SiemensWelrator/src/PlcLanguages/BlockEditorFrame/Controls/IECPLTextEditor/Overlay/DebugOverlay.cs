/*
 * Draws a multi-column debug strip beside the text view, with indicator, force, name, optional
 * absolute, value and optional comment columns, and maps mouse positions back to the debug items
 * shown there. CalculateColumns turns splitter positions, or default proportions when no splitter
 * is set, into each column's Left and Width. Painting then uses that layout: Draw empties the
 * per-column background lists, FillBackgroundRectangles adds one rectangle per row, and
 * DrawOverlay paints those lists before drawing each row's text and icons. Visible rows whose
 * logical line number is -1 are detail rows; they are resolved by walking back to the owning real
 * row and indexing its detail nodes by distance. Mouse moves record a hovered item whose modify
 * command is enabled, and DrawContent reads that item to tint the value cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Tooltips;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;
using CommandUIUpdate = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.CommandUIUpdate;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
	/// <summary>
	/// Adds tooltip support through IDebugTooltipProvider on top of the column and splitter
	/// handling inherited from InfoOverlayBase.
	/// </summary>
	internal class DebugOverlay : InfoOverlayBase, IDebugTooltipProvider
	{
		/// <summary>
		/// Keyed by the six literal column names added in the constructor; every other member
		/// indexes by those literals, so renaming one key without the others throws
		/// KeyNotFoundException. Left values are relative to the overlay content origin, and hit
		/// tests add LeftPX + PaddingLeftPX to them.
		/// </summary>
		private readonly Dictionary<string, InfoOverlayColumn> m_InfoOverlayColumns = new Dictionary<string, InfoOverlayColumn>();
		/// <summary>
		/// Set by InitDrawSettings; used for rows whose value is current, while
		/// m_InfoInactiveForeColor is used when UseInactiveForeColor returns true.
		/// </summary>
		private Color m_InfoActiveForeColor;
		private Color m_InfoInactiveForeColor;

		/// <summary>
		/// Blocks re-entry into CalculateColumns while a layout pass is running; it is set at the
		/// start of the pass and cleared at its end.
		/// </summary>
		private bool m_CalculateColumnsIsRunning;
		/// <summary>
		/// Hovered item in the main overlay whose ModifyToAny command reported enabled; DrawContent
		/// compares its DebugInfoUId to give the matching value cell ItemIsChangeableColor. It is
		/// cleared on every mouse move and on mouse leave.
		/// </summary>
		private ITEDebugItem m_DebugItemValueIsChangeableAndUnderMouse;

		/// <summary>
		/// The rightmost visible splitter decides the limit: splitter 2 (right edge of value) when
		/// comments are shown, otherwise splitter 1 (right edge of absolute), so at least
		/// ColumnMinSizePX remains for the last column.
		/// </summary>
		public override int MinRightBorder
		{
			get
			{
				if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
				{
					return GetSplitterPX(2) + ColumnMinSizePX;
				}
				if (IECPLTextViewCtrl.AbsolutInfoMode)
				{
					return GetSplitterPX(1) + ColumnMinSizePX;
				}
				return base.MinRightBorder;
			}
		}

		/// <summary>
		/// Width in pixels needed for the stored column widths. Example: LineHeightPX 16 and
		/// LineHeightTotalPX 20 give a delta of 4 and a minWidth of 40 for the two icon columns and
		/// their gaps; name 100 and value 80 then give 100 + 4 + 80 + 40 = 224, and a shown comment
		/// of 60 adds 64 for 288, before the paddings.
		/// </summary>
		protected override int InitWidthPX
		{
			get
			{
				// The extra vertical spacing per line is reused as the horizontal gap between
				// columns throughout this class.
				int lineHeightDelta = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
				int minWidth = 2 * TextViewCtrl.LineHeightPX + 2 * lineHeightDelta;
				int initWidth = IECPLTextViewCtrl.ColumnNameWidth + lineHeightDelta + IECPLTextViewCtrl.ColumnDebugValueWidth + minWidth;
				if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
				{
					initWidth += lineHeightDelta + IECPLTextViewCtrl.ColumnCommentWidth;
				}
				if (IECPLTextViewCtrl.AbsolutInfoMode)
				{
					initWidth += lineHeightDelta + IECPLTextViewCtrl.ColumnAbsValueWidth;
				}
				initWidth += PaddingLeftPX;
				initWidth += PaddingRightPX;
				return initWidth;
			}
		}

		/// <summary>
		/// Registers all six columns once, so later code can index any key; only the indicator
		/// column uses the indicator back color, and the others share the overlay back color.
		/// </summary>
		public DebugOverlay(IPLITextView textEditor)
			: base(textEditor)
		{
			Color indicatorColor = textEditor.DrawSettings.DetailsOverlayIndicatorBackColor;
			Color backColor = textEditor.DrawSettings.DetailsOverlayBackColor;
			m_InfoOverlayColumns.Add("Indicator", new InfoOverlayColumn
			{
				BackColor = indicatorColor
			});
			m_InfoOverlayColumns.Add("Force", new InfoOverlayColumn
			{
				BackColor = backColor
			});
			m_InfoOverlayColumns.Add("Name", new InfoOverlayColumn
			{
				BackColor = backColor
			});
			m_InfoOverlayColumns.Add("Absolut", new InfoOverlayColumn
			{
				BackColor = backColor
			});
			m_InfoOverlayColumns.Add("Value", new InfoOverlayColumn
			{
				BackColor = backColor
			});
			m_InfoOverlayColumns.Add("Comment", new InfoOverlayColumn
			{
				BackColor = backColor
			});
		}

		/// <summary>
		/// Resolves the element and column under the cursor and lets the element build the texts;
		/// both outputs stay empty when no element is found.
		/// </summary>
		void IDebugTooltipProvider.GetTooltipText(Point cursorPosition, out string tooltipText, out string cascadeText)
		{
			tooltipText = string.Empty;
			cascadeText = string.Empty;
			ITEDebugElement debugElement;
			string columnName;
			DebugElementUnderMouse(cursorPosition, out debugElement, out columnName);
			if (debugElement != null)
			{
				debugElement.GetTooltipText(columnName, out tooltipText, out cascadeText);
			}
		}

		/// <summary>
		/// Delegates to the helper with this overlay's column table, so the tooltip rectangle
		/// matches the cell layout from CalculateColumns.
		/// </summary>
		Rectangle IDebugTooltipProvider.GetTooltipRectangle(Point cursorPosition)
		{
			return DebugOverlayTooltipHelper.GetContainingCellRectangle(TextViewCtrl, this, m_InfoOverlayColumns, cursorPosition);
		}

		/// <summary>
		/// Lays out columns left to right, each followed by a gap of lineHeightDelta. columnCount
		/// counts the variable columns: name and value always, plus absolute and comment when
		/// shown. Without splitters, space is split into 1 + 2 * columnCount shares, with 3 for
		/// name and 2 for absolute. Example: LineHeightPX 16, delta 4, content width 400, only name
		/// and value: valWidth = 400 - 32 - 8 = 360, the icons sit at 0 and 20, name starts at 40
		/// with (int)(360 * 3 / 5) = 216, value starts at 260 with the remaining 140, and splitter
		/// 0 becomes 260.
		/// </summary>
		protected override void CalculateColumns()
		{
			// SuppressCalcColumns lets callers freeze the layout; the existing Left and Width
			// values are then kept.
			if (m_CalculateColumnsIsRunning || SuppressCalcColumns)
			{
				return;
			}
			m_CalculateColumnsIsRunning = true;

			int lineHeightDelta = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
			int columnCount = 2;
			if (IECPLTextViewCtrl.AbsolutInfoMode)
			{
				columnCount++;
			}
			if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
			{
				columnCount++;
			}
			// maxWidth is the content width; valWidth is what remains after the two icon columns
			// and one gap per variable column.
			int maxWidth = WidthPX - PaddingLeftPX - PaddingRightPX;
			int valWidth = maxWidth - TextViewCtrl.LineHeightPX * 2 - lineHeightDelta * columnCount;

			int columnLeft = 0;
			int columnWidth = TextViewCtrl.LineHeightPX;
			m_InfoOverlayColumns["Indicator"].Left = columnLeft;
			m_InfoOverlayColumns["Indicator"].Height = TextViewCtrl.LineHeightPX;
			m_InfoOverlayColumns["Indicator"].Width = columnWidth;
			columnLeft += columnWidth + lineHeightDelta;

			columnWidth = TextViewCtrl.LineHeightPX;
			m_InfoOverlayColumns["Force"].Left = columnLeft;
			m_InfoOverlayColumns["Force"].Height = TextViewCtrl.LineHeightPX;
			m_InfoOverlayColumns["Force"].Width = columnWidth;
			columnLeft += columnWidth + lineHeightDelta;

			// A positive splitter 0 is the right edge of the name column plus its gap, so the
			// width is recovered by subtracting the left edge and the gap.
			if (GetSplitterPX(0) > 0)
			{
				columnWidth = GetSplitterPX(0) - columnLeft - lineHeightDelta;
			}
			else
			{
				columnWidth = (int)(valWidth * 3.0 / (1.0 + columnCount * 2.0));
			}
			m_InfoOverlayColumns["Name"].Left = columnLeft;
			m_InfoOverlayColumns["Name"].Height = TextViewCtrl.LineHeightPX;
			m_InfoOverlayColumns["Name"].Width = columnWidth;

			if (IECPLTextViewCtrl.AbsolutInfoMode)
			{
				columnLeft += columnWidth + lineHeightDelta;
				// Splitter 1 marks the right edge of the absolute column; when it is unset, a set
				// splitter 2 with more than two line heights of room gives absolute half the space
				// up to it.
				if (GetSplitterPX(1) > 0)
				{
					columnWidth = GetSplitterPX(1) - columnLeft - lineHeightDelta;
				}
				else if (GetSplitterPX(2) > 0 && GetSplitterPX(2) - columnLeft > 2 * TextViewCtrl.LineHeightPX && IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
				{
					// The other half of the space before splitter 2 is left for the value column,
					// whose width is recovered from splitter 2 further down.
					columnWidth = (int)((GetSplitterPX(2) - columnLeft) / 2.0);
				}
				else
				{
					columnWidth = (int)(valWidth * 2.0 / (1.0 + columnCount * 2.0));
				}
				m_InfoOverlayColumns["Absolut"].Left = columnLeft;
				m_InfoOverlayColumns["Absolut"].Height = TextViewCtrl.LineHeightPX;
				m_InfoOverlayColumns["Absolut"].Width = columnWidth;

				// The minimum keeps absolute at least ColumnMinSizePX wide; writing splitter 1
				// back makes the stored splitter match the width even when that width came from
				// the proportional default.
				base.SetMinSplitterPX(1, m_InfoOverlayColumns["Absolut"].Left + lineHeightDelta + ColumnMinSizePX);
				SetSplitterPX(1, m_InfoOverlayColumns["Absolut"].Width + m_InfoOverlayColumns["Absolut"].Left + lineHeightDelta);
			}
			else
			{
				// A hidden absolute column is collapsed to zero size, and columnWidth still holds
				// the name width, so the advance below steps past the name column instead of the
				// absolute one.
				m_InfoOverlayColumns["Absolut"].Left = 0;
				m_InfoOverlayColumns["Absolut"].Height = 0;
				m_InfoOverlayColumns["Absolut"].Width = 0;
			}
			// Moves past whichever column was laid out last: absolute when shown, otherwise name.
			columnLeft += columnWidth + lineHeightDelta;

			if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
			{
				if (GetSplitterPX(2) > 0)
				{
					columnWidth = GetSplitterPX(2) - columnLeft - lineHeightDelta;
				}
				else
				{
					// With three variable columns the remaining width is halved between value and
					// comment; with four, value gets a third. columnCount is at least 3 in this
					// branch, so the divisor is never zero.
					columnWidth = (maxWidth - columnLeft) / (columnCount - 1);
				}
			}
			else
			{
				// Without comments, value stretches to the right edge of the content area.
				columnWidth = maxWidth - columnLeft;
			}

			m_InfoOverlayColumns["Value"].Left = columnLeft;
			m_InfoOverlayColumns["Value"].Height = TextViewCtrl.LineHeightPX;
			m_InfoOverlayColumns["Value"].Width = columnWidth;
			if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
			{
				columnLeft += columnWidth + lineHeightDelta;

				// Comment takes everything left up to maxWidth, so it absorbs the rounding of the
				// integer divisions above.
				columnWidth = maxWidth - columnLeft;
				m_InfoOverlayColumns["Comment"].Left = columnLeft;
				m_InfoOverlayColumns["Comment"].Height = TextViewCtrl.LineHeightPX;
				m_InfoOverlayColumns["Comment"].Width = columnWidth;
				// Splitter 2 sits at the right edge of value plus its gap and may not move closer
				// than ColumnMinSizePX to the value column's left edge.
				base.SetMinSplitterPX(2, m_InfoOverlayColumns["Value"].Left + lineHeightDelta + ColumnMinSizePX);
				SetSplitterPX(2, m_InfoOverlayColumns["Value"].Width + m_InfoOverlayColumns["Value"].Left + lineHeightDelta);
			}
			else
			{
				m_InfoOverlayColumns["Comment"].Left = 0;
				m_InfoOverlayColumns["Comment"].Height = 0;
				m_InfoOverlayColumns["Comment"].Width = 0;
			}
			// Splitter 0 is written last, after the name width has been used to place all later
			// columns.
			SetMinSplitterPX(0, m_InfoOverlayColumns["Name"].Left + lineHeightDelta + ColumnMinSizePX);
			SetSplitterPX(0, m_InfoOverlayColumns["Name"].Width + m_InfoOverlayColumns["Name"].Left + lineHeightDelta);
			m_CalculateColumnsIsRunning = false;
		}

		/// <summary>
		/// The details overlay receives this overlay as a constructor argument; the mouse handlers
		/// below cast it back to DebugDetailsOverlay.
		/// </summary>
		protected override void CreateDetailsOverlay()
		{
			DetailsOverlay = new DebugDetailsOverlay(TextViewCtrl, this);
			DetailsOverlay.Init(3);
		}

		/// <summary>
		/// Returns 0 when the IEC view control is missing; otherwise the count of detail nodes the
		/// debug manager lists for the visible line.
		/// </summary>
		protected override int DetailsOverlayLinesCount(int visibleLineNumber)
		{
			if (IECPLTextViewCtrl == null)
			{
				return 0;
			}
			List<ITEDebugElement> debugNodes = IECPLTextViewCtrl.DebugManager.GetDebugDetailNodes(visibleLineNumber);
			int debugNodesCount = debugNodes.Count;
			return debugNodesCount;
		}

		/// <summary>
		/// Same count, taken from the unfiltered detail nodes of the view control for the given
		/// line.
		/// </summary>
		protected override int DetailsOverlayLinesCountAll(int lineNo)
		{
			if (IECPLTextViewCtrl == null)
			{
				return 0;
			}
			List<ITEDebugElement> debugNodes = IECPLTextViewCtrl.GetDebugDetailNodesUnfiltered(lineNo);
			int debugNodesCount = debugNodes.Count;
			return debugNodesCount;
		}

		/// <summary>
		/// The background lists are rebuilt on every paint; without this clearing, rectangles from
		/// earlier paints would accumulate and be filled again.
		/// </summary>
		public override void Draw(Graphics grfx)
		{
			m_InfoOverlayColumns["Indicator"].ColumnRectangles.Clear();
			m_InfoOverlayColumns["Force"].ColumnRectangles.Clear();
			m_InfoOverlayColumns["Name"].ColumnRectangles.Clear();
			m_InfoOverlayColumns["Absolut"].ColumnRectangles.Clear();
			m_InfoOverlayColumns["Value"].ColumnRectangles.Clear();
			m_InfoOverlayColumns["Comment"].ColumnRectangles.Clear();

			base.Draw(grfx);
		}

		/// <summary>
		/// Backgrounds are filled first so the icons and text drawn per row appear on top of them.
		/// debugNodes is keyed by visible line number, matching the loop counter.
		/// </summary>
		protected override void DrawOverlay(Graphics grfx, int linesToDraw, int visibleLineNumber, Point absolutePos)
		{
			Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Indicator"].BackColor, m_InfoOverlayColumns["Indicator"].ColumnRectangles);
			Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Force"].BackColor, m_InfoOverlayColumns["Force"].ColumnRectangles);
			Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Name"].BackColor, m_InfoOverlayColumns["Name"].ColumnRectangles);
			Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Absolut"].BackColor, m_InfoOverlayColumns["Absolut"].ColumnRectangles);
			Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Value"].BackColor, m_InfoOverlayColumns["Value"].ColumnRectangles);
			Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Comment"].BackColor, m_InfoOverlayColumns["Comment"].ColumnRectangles);

			Dictionary<int, ITEDebugElement> debugNodes = IECPLTextViewCtrl.DebugManager.GetDebugNodes();

			for (int i = 0; i < linesToDraw; i++)
			{
				// Rows with a logical line are normal lines, -1 marks a detail row, and any other
				// negative value draws nothing but still advances the row position.
				int logicalLineNo = TreeObject.GetLogicalLineNo(visibleLineNumber);
				if (logicalLineNo > -1)
				{
					DrawLineContent(grfx, logicalLineNo, absolutePos.Y, visibleLineNumber, debugNodes.ContainsKey(visibleLineNumber) ? debugNodes[visibleLineNumber] : null);
				}
				else if (logicalLineNo == -1)
				{
					DrawLineContentDetails(grfx, visibleLineNumber, absolutePos.Y);
				}
				absolutePos.Y += TextViewCtrl.LineHeightTotalPX;
				visibleLineNumber++;
			}
		}

		/// <summary>
		/// Falls back to fixed colors, black for active and mid-grey for inactive text, when the
		/// view's draw settings are not IEC settings.
		/// </summary>
		public override void InitDrawSettings()
		{
			base.InitDrawSettings();
			IECPLTextEditorDrawSettings ecplTextEditorDrawSettings = TextViewCtrl.DrawSettings as IECPLTextEditorDrawSettings;
			if (ecplTextEditorDrawSettings != null)
			{
				m_InfoActiveForeColor = ecplTextEditorDrawSettings.InfoActiveForeColor;
				m_InfoInactiveForeColor = ecplTextEditorDrawSettings.InfoInactiveForeColor;
			}
			else
			{
				m_InfoActiveForeColor = Color.FromArgb(0, 0, 0);
				m_InfoInactiveForeColor = Color.FromArgb(127, 127, 127);
			}
		}

		/// <summary>
		/// Offsets the cell by half the extra line spacing so a LineHeightPX-tall cell is centred
		/// in its row; for example 20 and 16 shift it down by 2. Absolute and comment rectangles
		/// are added only while those columns are shown.
		/// </summary>
		protected override void FillBackgroundRectangles(int top)
		{
			top += (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;

			m_InfoOverlayColumns["Indicator"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Indicator"].Left, top, m_InfoOverlayColumns["Indicator"].Width, m_InfoOverlayColumns["Indicator"].Height));
			m_InfoOverlayColumns["Force"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Force"].Left, top, m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));
			m_InfoOverlayColumns["Name"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Name"].Left, top, m_InfoOverlayColumns["Name"].Width, m_InfoOverlayColumns["Name"].Height));
			if (IECPLTextViewCtrl.AbsolutInfoMode)
			{
				m_InfoOverlayColumns["Absolut"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Absolut"].Left, top, m_InfoOverlayColumns["Absolut"].Width, m_InfoOverlayColumns["Absolut"].Height));
			}
			m_InfoOverlayColumns["Value"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Value"].Left, top, m_InfoOverlayColumns["Value"].Width, m_InfoOverlayColumns["Value"].Height));
			if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
			{
				m_InfoOverlayColumns["Comment"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Comment"].Left, top, m_InfoOverlayColumns["Comment"].Width, m_InfoOverlayColumns["Comment"].Height));
			}
		}

		/// <summary>
		/// Recomputes widths and splitters for the new absolute mode, then repaints a band from the
		/// first visible character column to the right edge of the visible text, as tall as this
		/// overlay.
		/// </summary>
		protected override void HandleAbsoluteInfoModeChanged(object sender, EventArgs e)
		{
			AbsolutInfoModeRefresh();

			Rectangle updateArea = Rectangle.Empty;
			// The horizontal scroll position in characters times the character width gives the
			// left edge of the visible area in pixels.
			updateArea.X = TextViewCtrl.VisibleLocationRC.X * TextViewCtrl.CharSizePX.Width;
			updateArea.Y = TopPX;
			updateArea.Width = TextViewCtrl.OverlayManager.BorderLeftPX + TextViewCtrl.VisibleSizeRC.Width * TextViewCtrl.CharSizePX.Width;
			updateArea.Height = HeightPX;
			TextViewCtrl.Invalidate(updateArea);
		}

		/// <summary>
		/// Same refresh pattern as HandleAbsoluteInfoModeChanged, applied to the comment column.
		/// </summary>
		protected override void HandleCommentModeChanged(object sender, EventArgs e)
		{
			CommentModeRefresh();

			Rectangle updateArea = Rectangle.Empty;
			updateArea.X = TextViewCtrl.VisibleLocationRC.X * TextViewCtrl.CharSizePX.Width;
			updateArea.Y = TopPX;
			updateArea.Width = TextViewCtrl.OverlayManager.BorderLeftPX + TextViewCtrl.VisibleSizeRC.Width * TextViewCtrl.CharSizePX.Width;
			updateArea.Height = HeightPX;
			TextViewCtrl.Invalidate(updateArea);
		}

		/// <summary>
		/// Consumes the click when another mouse button was handled over the overlay, or when the
		/// pointer is on an item with a debug value, tested in the details overlay if that overlay
		/// is visible under the pointer and in this overlay otherwise.
		/// </summary>
		public override bool OnMouseDownHandled(MouseEventArgs e)
		{
			if (IsOverlayUnderMouse(e) && HandleOtherMouseButtons(e))
			{
				return true;
			}
			if ((!DetailsOverlay.IsVisible || (DetailsOverlay.IsVisible && !DetailsOverlay.IsOverlayUnderMouse(e))) && DebugItemUnderMouse(new Point(e.X,e.Y)) is { HasDebugValue: true })
			{
				return true;
			}
			if (DetailsOverlay.IsVisible && DetailsOverlay.IsOverlayUnderMouse(e) && ((DebugDetailsOverlay)DetailsOverlay).DebugItemUnderMouse(new Point(e.X, e.Y)) is { HasDebugValue: true })
			{
				return true;
			}
			return base.OnMouseDownHandled(e);
		}

		/// <summary>
		/// Drops both hover states and repaints the whole overlay so the changeable-value tint
		/// disappears; the event is always reported as handled.
		/// </summary>
		public override bool OnMouseLeaveHandled(EventArgs e)
		{
			m_DebugItemValueIsChangeableAndUnderMouse = null;
			((DebugDetailsOverlay)DetailsOverlay).DebugItemValueIsChangeableAndUnderMouse = null;
			Rectangle updateArea = new Rectangle(LeftPX, TopPX, WidthPX, HeightPX);
			TextViewCtrl.Invalidate(updateArea);
			return true;
		}

		/// <summary>
		/// Skips hover detection while the mouse is captured or a drag-drop paint is running.
		/// Otherwise it finds the item under the pointer in whichever overlay contains it, asks the
		/// command processor whether ModifyToAny is enabled for that item, and records it as
		/// hovered in that overlay only when it is.
		/// </summary>
		public override bool OnMouseMoveHandled(MouseEventArgs e)
		{
			if (IsMouseInUse || TextViewCtrl.OverlayManager.DragDropPaint)
			{
				return base.OnMouseMoveHandled(e);
			}
			ITEDebugItem debugItem = null;
			if (!DetailsOverlay.IsVisible || (DetailsOverlay.IsVisible && !DetailsOverlay.IsOverlayUnderMouse(e)))
			{
				debugItem = DebugItemUnderMouse(new Point(e.X, e.Y));
				if (debugItem != null && debugItem.HasDebugValue)
				{
					// Resets the cursor over a value-bearing item in the main overlay.
					TextViewCtrl.Cursor = Cursors.Default;
				}
			}
			else if (DetailsOverlay.IsVisible && DetailsOverlay.IsOverlayUnderMouse(e))
			{
				debugItem = ((DebugDetailsOverlay)DetailsOverlay).DebugItemUnderMouse(new Point(e.X, e.Y));
				// The splitter resize check keeps the resize cursor from being replaced with the
				// default cursor in the details overlay.
				if (debugItem is { HasDebugValue: true } && !DetailsOverlay.IsAnyFlagResizeSplitter())
				{
					TextViewCtrl.Cursor = Cursors.Default;
				}
			}

			// Both hover states are cleared first, so at most one overlay holds a hovered item
			// after this move.
			m_DebugItemValueIsChangeableAndUnderMouse = null;
			((DebugDetailsOverlay)DetailsOverlay).DebugItemValueIsChangeableAndUnderMouse = null;

			if (debugItem is { HasDebugValue: true })
			{
				// The command is only created to query its enabled state through UpdateUI; it is
				// not executed here.
				ICommand command = TextViewCtrl.CommandProcessor.CreateCommand("IECPL.BlockEditorFrame.ModifyToAny");
				command.Arguments = new NameObjectCollection
				{
					["Location"] = e.Location,
					["DebugItem"] = debugItem
				};
				command.CommandTarget = TextViewCtrl.CommandTarget;
				Siemens.Automation.CommonServices.ICommandUIUpdate commandUIUpdate = new CommandUIUpdate();
				TextViewCtrl.CommandProcessor.UpdateUI(commandUIUpdate, command);
				if (commandUIUpdate.Enabled)
				{
					// Decides which overlay tints the cell, using the same under-pointer and
					// resize test that selected the item.
					if (DetailsOverlay.IsVisible && DetailsOverlay.IsOverlayUnderMouse(e) && !DetailsOverlay.IsAnyFlagResizeSplitter())
					{
						((DebugDetailsOverlay)DetailsOverlay).DebugItemValueIsChangeableAndUnderMouse = debugItem;
					}
					else
					{
						m_DebugItemValueIsChangeableAndUnderMouse = debugItem;
					}
				}
			}
			// The whole overlay is invalidated on every move so a tint set by an earlier move is
			// repainted away.
			Rectangle updateArea = new Rectangle(LeftPX, TopPX, WidthPX, HeightPX);
			TextViewCtrl.Invalidate(updateArea);
			return base.OnMouseMoveHandled(e);
		}

		/// <summary>
		/// Runs ModifyToAny for a double click inside the overlay, with TriggeredByOverlay set.
		/// Returns true when the command put an AccessRights entry with Full access into its
		/// arguments; a missing entry counts as no write access, and the result then depends on the
		/// return code after execution.
		/// </summary>
		public override bool OnDoubleClickHandled(MouseEventArgs e)
		{
			if (!IsOverlayUnderMouse(e))
			{
				return false;
			}
			ICommand command = TextViewCtrl.CommandProcessor.CreateCommand("IECPL.BlockEditorFrame.ModifyToAny");
			command.Arguments = new NameObjectCollection
			{
				["Location"] = e.Location,
				["TriggeredByOverlay"] = true
			};
			CommandResult commandResult = default(CommandResult);
			// The return code is preset before Execute so that, after execution, comparing it with
			// RaiseErrorIfFalse shows whether the command changed it.
			commandResult.ReturnCode = CommandReturnCodes.RaiseErrorIfFalse;
			command.CommandResult = commandResult;
			TextViewCtrl.CommandProcessor.Execute(command);
			bool hasWriteAccessForPlcModule = false;
			if (command.Arguments.Keys.Contains("AccessRights"))
			{
				hasWriteAccessForPlcModule = ((AccessControlResult)command.Arguments["AccessRights"]).Access == AccessRight.Full;
			}
			if (!hasWriteAccessForPlcModule)
			{
				return command.CommandResult.ReturnCode == CommandReturnCodes.RaiseErrorIfFalse;
			}
			return true;
		}

		/// <summary>
		/// Stores the current widths back into the view control; a zero width, as for a hidden
		/// column, keeps the previously stored value so the width comes back when the column is
		/// shown again.
		/// </summary>
		protected override void UpdateColumns()
		{
			IECPLTextViewCtrl.ColumnNameWidth = ((m_InfoOverlayColumns["Name"].Width != 0) ? m_InfoOverlayColumns["Name"].Width : IECPLTextViewCtrl.ColumnNameWidth);
			IECPLTextViewCtrl.ColumnAbsValueWidth = ((m_InfoOverlayColumns["Absolut"].Width != 0) ? m_InfoOverlayColumns["Absolut"].Width : IECPLTextViewCtrl.ColumnAbsValueWidth);
			IECPLTextViewCtrl.ColumnDebugValueWidth = ((m_InfoOverlayColumns["Value"].Width != 0) ? m_InfoOverlayColumns["Value"].Width : IECPLTextViewCtrl.ColumnDebugValueWidth);
			IECPLTextViewCtrl.ColumnCommentWidth = ((m_InfoOverlayColumns["Comment"].Width != 0) ? m_InfoOverlayColumns["Comment"].Width : IECPLTextViewCtrl.ColumnCommentWidth);
			base.UpdateColumns();
		}

		/// <summary>
		/// Places splitters cumulatively from offset using the stored widths plus 2 pixels each,
		/// and passes the final offset to the base. Example: offset 260 and absolute width 80 put
		/// splitter 1 at 342; with comments and a value width of 100, splitter 2 goes to 444, and
		/// the base receives 444.
		/// </summary>
		public override void InitSplitters(int offset)
		{
			if (IECPLTextViewCtrl.AbsolutInfoMode)
			{
				offset += IECPLTextViewCtrl.ColumnAbsValueWidth + 2;
				SetSplitterPX(1, offset);
			}
			if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
			{
				offset += IECPLTextViewCtrl.ColumnDebugValueWidth + 2;
				SetSplitterPX(2, offset);
			}
			base.InitSplitters(offset);
		}

		/// <summary>
		/// Builds a diagnostic text of two lines per column, Left and Width, in dictionary
		/// enumeration order; it defers to the base when no columns are registered.
		/// </summary>
		internal override string GetInfoColumnInformation()
		{
			if (m_InfoOverlayColumns.Count == 0)
			{
				return base.GetInfoColumnInformation();
			}
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, InfoOverlayColumn> infoOverlayColumn in m_InfoOverlayColumns)
			{
				sb.Append(string.Format("ColumnInfo Left {0} : {1}", infoOverlayColumn.Key, infoOverlayColumn.Value.Left) + Environment.NewLine);
				sb.Append(string.Format("ColumnInfo Width {0} : {1}", infoOverlayColumn.Key, infoOverlayColumn.Value.Width) + Environment.NewLine);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Draws one real line: the caret-line highlight even when the line has no debug element,
		/// an expand icon in the indicator column when the line has more than one detail node, then
		/// the columns themselves.
		/// </summary>
		private void DrawLineContent(Graphics grfx, int logicalLineNo, int yPos, int visibleLineNumber, ITEDebugElement debugElement)
		{
			if (Font == null)
			{
				return;
			}
			int valY = yPos + (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;
			DrawActiveCursorLine(grfx, logicalLineNo, valY);
			if (debugElement == null)
			{
				return;
			}

			List<ITEDebugElement> debugNodes = IECPLTextViewCtrl.DebugManager.GetDebugDetailNodes(visibleLineNumber);
			if (debugNodes.Count > 1)
			{
				int visibleLine = TreeObject.GetVisibleLineNo(logicalLineNo);
				if (TreeObject.FirstVisibleNodeOfLine(visibleLine) != null)
				{
					Rectangle origIcon = new Rectangle(m_InfoOverlayColumns["Indicator"].Left, valY, m_InfoOverlayColumns["Indicator"].Width, m_InfoOverlayColumns["Indicator"].Height);
					// A gap on the first visible node gives the down icon, framed in blue when the
					// caret is on this line; other lines with several detail nodes get the right
					// icon.
					if (TreeObject.FirstVisibleNodeOfLine(visibleLine).HasGap)
					{
						Icon iconDown = OverlayIcon(OverlayIcons.IconDown);
						Renderer.DrawIcon(grfx, iconDown, origIcon);
						if (TreeObject.GetLogicalLineNo(TextViewCtrl.CaretHandler.CaretPositionRC.Y) == logicalLineNo)
						{
							Renderer.DrawRectangle(grfx, Color.Blue, origIcon);
						}
					}
					else
					{
						Icon iconRight = OverlayIcon(OverlayIcons.IconRight);
						Renderer.DrawIcon(grfx, iconRight, origIcon);
					}
				}
			}
			Font font = Font;
			// The row whose item node is the caret's node is drawn in bold; that font is created
			// here and disposed after drawing, while the shared Font is never disposed.
			if (debugElement.DebugItem.Node == TextViewCtrl.CaretHandler.CaretRangeNode.Node)
			{
				font = new Font(Font, FontStyle.Bold);
			}
			Color color = (UseInactiveForeColor(debugElement) ? m_InfoInactiveForeColor : m_InfoActiveForeColor);
			DrawContent(grfx, font, color, yPos, debugElement);
			if (font != Font)
			{
				font.Dispose();
			}
		}

		/// <summary>
		/// Returns true only for an item that has a debug value and a nonzero DebugValueAge; items
		/// without a value use the active color.
		/// </summary>
		public static bool UseInactiveForeColor(ITEDebugElement debugElement)
		{
			return debugElement.DebugItem.HasDebugValue && debugElement.DebugItem.DebugValueAge != 0;
		}

		private void DrawLineContentDetails(Graphics grfx, int visibleLineNo, int yPos)
		{
			int offset = 0;
			while (TreeObject.GetLogicalLineNo(visibleLineNo) == -1 && visibleLineNo > -1)
			{
				visibleLineNo--;
				offset++;
			}
			if (visibleLineNo <= -1)
			{
				return;
			}

			List<ITEDebugElement> debugDetailNodes = IECPLTextViewCtrl.DebugManager.GetDebugDetailNodes(visibleLineNo);
			if (debugDetailNodes.Count <= offset)
			{
				return;
			}

			int logicalLineNo = TreeObject.GetLogicalLineNo(visibleLineNo);
			// The caret highlight follows the owning real line, so detail rows of the caret line
			// are highlighted too.
			DrawActiveCursorLine(grfx, logicalLineNo, yPos + (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2);
			ITEDebugElement debugElement = debugDetailNodes[offset];
			Font font = Font;
			if (debugElement.DebugItem.Node == TextViewCtrl.CaretHandler.CaretRangeNode.Node)
			{
				font = new Font(Font, FontStyle.Bold);
			}
			Color color = (UseInactiveForeColor(debugElement) ? m_InfoInactiveForeColor : m_InfoActiveForeColor);
			DrawContent(grfx, font, color, yPos, debugElement);
		}

		/// <summary>
		/// Paints one row of columns in order: name background colors from the element, force icon,
		/// name text, optional centred absolute value, value background and centred value text,
		/// then optional comment. Text cells are inset by lineHeightDelta on both sides, and text
		/// overflowing a cell ends with an ellipsis.
		/// </summary>
		private void DrawContent(Graphics grfx, Font font, Color color, int yPos, ITEDebugElement debugElement)
		{
			int lineHeightDelta = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
			int valY = yPos + lineHeightDelta / 2;

			Dictionary<Color, List<Rectangle>> colorRectangles = debugElement.NameBackColorRectangles(grfx, font,
				new Rectangle(m_InfoOverlayColumns["Name"].Left + lineHeightDelta, valY, m_InfoOverlayColumns["Name"].Width - lineHeightDelta * 2, m_InfoOverlayColumns["Name"].Height));
			foreach (KeyValuePair<Color, List<Rectangle>> debugElementColorBack in colorRectangles)
			{
				// Entries with an empty color key or a null list are skipped, so the element can
				// report colors without rectangles.
				if (debugElementColorBack.Key != Color.Empty && debugElementColorBack.Value != null)
				{
					Renderer.FillRectangles(grfx, debugElementColorBack.Key, debugElementColorBack.Value);
				}
			}

			// The force icon is chosen from the element's mark flag and ident; IconNone leaves the
			// force cell empty.
			OverlayIcons overlayIcon = ForceIconTypeEvaluator.GetForceIconType(debugElement.MarkFlag, debugElement.Ident);
			if (overlayIcon != OverlayIcons.IconNone)
			{
				Icon icon = OverlayIcon(overlayIcon);
				Renderer.DrawIcon(grfx, icon, new Rectangle(m_InfoOverlayColumns["Force"].Left, valY, m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));
			}

			// Variable name
			Renderer.TextOut(grfx, debugElement.DisplayName, font, new Rectangle(m_InfoOverlayColumns["Name"].Left + lineHeightDelta, yPos,
				m_InfoOverlayColumns["Name"].Width - lineHeightDelta * 2, m_InfoOverlayColumns["Name"].Height),
				// special color has priority
				debugElement.ForeColor != Color.Empty ? debugElement.ForeColor : color,
				Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags.DT_END_ELLIPSIS | Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags.DT_NOPREFIX);

			if (IECPLTextViewCtrl.AbsolutInfoMode)
			{
				// Absolute variable value
				Renderer.TextOut(grfx, debugElement.AbsoluteDisplayValue, font, new Rectangle(m_InfoOverlayColumns["Absolut"].Left + lineHeightDelta, yPos,
					m_InfoOverlayColumns["Absolut"].Width - lineHeightDelta * 2, m_InfoOverlayColumns["Absolut"].Height),
					color,
					Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags.DT_END_ELLIPSIS | Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags.DT_NOPREFIX | Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags.DT_CENTER);
			}

			// Variable value
			if (!debugElement.DebugItem.BackColor.IsEmpty)
			{
				// The value cell gets a background only when the item defines a back color; the
				// hovered changeable item overrides it.
				Color columnMainBackColor = debugElement.DebugItem.BackColor;
				int? hoveredDebugInfoUId = m_DebugItemValueIsChangeableAndUnderMouse?.DebugInfoUId;
				int debugInfoUiId = debugElement.DebugItem.DebugInfoUId;
				// GetValueOrDefault turns a missing hover into 0, so the HasValue check keeps an
				// item whose id is 0 from matching when nothing is hovered.
				if (hoveredDebugInfoUId.GetValueOrDefault() == debugInfoUiId & hoveredDebugInfoUId.HasValue)
				{
					columnMainBackColor = ((DebugItem)debugElement.DebugItem).ItemIsChangeableColor;
				}
				Renderer.FillRectangle(grfx, columnMainBackColor, new Rectangle(m_InfoOverlayColumns["Value"].Left, valY, m_InfoOverlayColumns["Value"].Width, m_InfoOverlayColumns["Value"].Height));
			}
			Renderer.TextOut(grfx, debugElement.DebugItem.OutputString, font, new Rectangle(m_InfoOverlayColumns["Value"].Left + lineHeightDelta, yPos,
				m_InfoOverlayColumns["Value"].Width - lineHeightDelta * 2, m_InfoOverlayColumns["Value"].Height),
				color,
				Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags.DT_END_ELLIPSIS | Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags.DT_NOPREFIX | Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags.DT_CENTER);

			if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
			{
				// The comment is looked up by the element's ident on every paint.
				string commentText = IECPLTextViewCtrl.GetComment(debugElement.Ident);
				Renderer.TextOut(grfx, commentText, font, new Rectangle(m_InfoOverlayColumns["Comment"].Left + lineHeightDelta, yPos,
					m_InfoOverlayColumns["Comment"].Width - lineHeightDelta * 2, m_InfoOverlayColumns["Comment"].Height),
					color,
					Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags.DT_END_ELLIPSIS | Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags.DT_NOPREFIX);
			}
		}

		/// <summary>
		/// Highlights only the caret's logical line, covering the force through comment cells but
		/// not the indicator; without an active cursor line color it repaints those cells with the
		/// force column's back color.
		/// </summary>
		private void DrawActiveCursorLine(Graphics grfx, int logicalLineNo, int yPos)
		{
			if (TreeObject.GetLogicalLineNo(TextViewCtrl.CaretHandler.CaretPositionRC.Y) != logicalLineNo)
			{
				return;
			}
			Color backColor = m_InfoOverlayColumns["Force"].BackColor;
			if (TextViewCtrl.HasActiveCursorLine)
			{
				backColor = TextViewCtrl.ActiveCursorLineColor;
			}
			Renderer.FillRectangle(grfx, backColor, new Rectangle(m_InfoOverlayColumns["Force"].Left, yPos, m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));
			Renderer.FillRectangle(grfx, backColor, new Rectangle(m_InfoOverlayColumns["Name"].Left, yPos, m_InfoOverlayColumns["Name"].Width, m_InfoOverlayColumns["Name"].Height));
			if (IECPLTextViewCtrl.AbsolutInfoMode)
			{
				Renderer.FillRectangle(grfx, backColor, new Rectangle(m_InfoOverlayColumns["Absolut"].Left, yPos, m_InfoOverlayColumns["Absolut"].Width, m_InfoOverlayColumns["Absolut"].Height));
			}
			Renderer.FillRectangle(grfx, backColor, new Rectangle(m_InfoOverlayColumns["Value"].Left, yPos, m_InfoOverlayColumns["Value"].Width, m_InfoOverlayColumns["Value"].Height));
			if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
			{
				Renderer.FillRectangle(grfx, backColor, new Rectangle(m_InfoOverlayColumns["Comment"].Left, yPos, m_InfoOverlayColumns["Comment"].Width, m_InfoOverlayColumns["Comment"].Height));
			}
		}

		/// <summary>
		/// Adjusts overlay size and splitters when absolute mode changes. On enable it acts only
		/// while the column is still zero wide: it computes the column's share of MaxWidthPX and
		/// MinWidthPX once, using 2 of 1 + 2 * columnCount shares, for example (600 - 16 - 12) * 2
		/// / 7 = 163. It then grows the width limits, shifts the splitters and reinitialises them.
		/// The updated values are assigned back to AbsolutColumnWidths at the end.
		/// </summary>
		private void AbsolutInfoModeRefresh()
		{
			ColumnWidth absColWidth = AbsolutColumnWidths;
			int lineHeightDelta = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
			// The value width is taken before any change so the value column keeps its width when
			// splitter 2 moves.
			int widthDebugValue = m_InfoOverlayColumns["Value"].Width;
			if (IECPLTextViewCtrl.AbsolutInfoMode)
			{
				if (m_InfoOverlayColumns["Absolut"].Width == 0)
				{
					if (absColWidth.Width == 0)
					{
						int columnCount = 2;
						if (IECPLTextViewCtrl.AbsolutInfoMode)
						{
							columnCount++;
						}
						if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
						{
							columnCount++;
						}
						absColWidth.Width = IECPLTextViewCtrl.ColumnAbsValueWidth;
						absColWidth.MaxWidth = (int)((MaxWidthPX - PaddingLeftPX - PaddingRightPX - TextViewCtrl.LineHeightPX - (columnCount * lineHeightDelta)) * 2.0 / (1.0 + columnCount * 2.0));
						absColWidth.MinWidth = (int)((MinWidthPX - PaddingLeftPX - PaddingRightPX - TextViewCtrl.LineHeightPX - (columnCount * lineHeightDelta)) * 2.0 / (1.0 + columnCount * 2.0));
					}
					absColWidth.Width = IECPLTextViewCtrl.ColumnAbsValueWidth;
					WidthPX += absColWidth.Width + lineHeightDelta;
					MaxWidthPX += absColWidth.MaxWidth;
					MinWidthPX += absColWidth.MinWidth;

					// With splitter 0 placed, splitter 1 goes one absolute width plus gap after
					// it, and splitter 2 one value width plus gap after that.
					if (GetSplitterPX(0) > 0)
					{
						SetSplitterPX(1, GetSplitterPX(0) + absColWidth.Width + lineHeightDelta);
						SetSplitterPX(2, GetSplitterPX(1) + widthDebugValue + lineHeightDelta);
					}

					TextViewCtrl.HandleResizeMode(true);

					InitSplitters(GetSplitterPX(0));
				}
			}
			else
			{
				// On disable, the overlay shrinks by the live absolute width and the stored min
				// and max shares, and splitter 2 moves so value starts right after name with its
				// old width.
				absColWidth.Width = m_InfoOverlayColumns["Absolut"].Width;
				WidthPX -= absColWidth.Width + lineHeightDelta;
				MinWidthPX -= absColWidth.MinWidth;
				MaxWidthPX -= absColWidth.MaxWidth;
				m_InfoOverlayColumns["Absolut"].Width = 0;

				ResetSplitter(1);
				if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
				{
					SetSplitterPX(2, GetSplitterPX(0) + widthDebugValue + lineHeightDelta);
				}
				TextViewCtrl.HandleResizeMode(true);
			}
			AbsolutColumnWidths = absColWidth;
		}

		/// <summary>
		/// Mirrors AbsolutInfoModeRefresh for the comment column: on enable it grows the width and
		/// limits by the comment share, computed once, and reinitialises splitters from splitter 0;
		/// on disable it shrinks them, resets splitter 2 and zeroes the comment width.
		/// </summary>
		private void CommentModeRefresh()
		{
			ColumnWidth commentColWidth = CommentColumnWidths;
			int lineHeightDelta = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
			if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
			{
				if (m_InfoOverlayColumns["Comment"].Width == 0)
				{
					if (commentColWidth.Width == 0)
					{
						int columnCount = 2;
						if (IECPLTextViewCtrl.AbsolutInfoMode)
						{
							columnCount++;
						}
						if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.enTcmNo)
						{
							columnCount++;
						}
						commentColWidth.Width = IECPLTextViewCtrl.ColumnCommentWidth;
						commentColWidth.MaxWidth = (int)((MaxWidthPX - PaddingLeftPX - PaddingRightPX - TextViewCtrl.LineHeightPX - (columnCount * lineHeightDelta)) * 2.0 / (1.0 + columnCount * 2.0));
						commentColWidth.MinWidth = (int)((MinWidthPX - PaddingLeftPX - PaddingRightPX - TextViewCtrl.LineHeightPX - (columnCount * lineHeightDelta)) * 2.0 / (1.0 + columnCount * 2.0));
					}
					commentColWidth.Width = IECPLTextViewCtrl.ColumnCommentWidth;
					WidthPX += commentColWidth.Width + lineHeightDelta;
					MaxWidthPX += commentColWidth.MaxWidth;
					MinWidthPX += commentColWidth.MinWidth;

					TextViewCtrl.HandleResizeMode(true);

					InitSplitters(GetSplitterPX(0));
				}
			}
			else
			{
				commentColWidth.Width = m_InfoOverlayColumns["Comment"].Width;
				WidthPX -= commentColWidth.Width + lineHeightDelta;
				MinWidthPX -= commentColWidth.MinWidth;
				MaxWidthPX -= commentColWidth.MaxWidth;
				ResetSplitter(2);

				TextViewCtrl.HandleResizeMode(true);
				m_InfoOverlayColumns["Comment"].Width = 0;
			}
			CommentColumnWidths = commentColWidth;
		}

		/// <summary>
		/// Hit-tests only the name and value columns, with strict bounds so exact column edges
		/// miss. In the name column the element resolves the item from a point relative to its
		/// cell, measured with the same font choice as drawing so the text positions line up; in
		/// the value column the row's item is returned directly. Elsewhere, or when no row matches,
		/// it returns null.
		/// </summary>
		internal ITEDebugItem DebugItemUnderMouse(Point location)
		{
			int overlayLeft = LeftPX + PaddingLeftPX;
			if (location.X > overlayLeft + m_InfoOverlayColumns["Name"].Left && location.X < overlayLeft + m_InfoOverlayColumns["Name"].Left + m_InfoOverlayColumns["Name"].Width)
			{
				int visibleLineNoMouse = (location.Y - TextViewCtrl.OverlayManager.BorderTopPX) / TextViewCtrl.LineHeightTotalPX;
				int logicalLineNo = TreeObject.GetLogicalLineNo(visibleLineNoMouse);
				if (logicalLineNo > -1)
				{
					Dictionary<int, ITEDebugElement> debugNodes = IECPLTextViewCtrl.DebugManager.GetDebugNodes();
					if (debugNodes.ContainsKey(visibleLineNoMouse))
					{
						ITEDebugElement debugElement = debugNodes[visibleLineNoMouse];
						if (Font != null)
						{
							Font font = Font;
							if (debugElement.DebugItem.Node == TextViewCtrl.CaretHandler.CaretRangeNode.Node)
							{
								font = new Font(Font, FontStyle.Bold);
							}
							// A temporary Graphics is created for text measurement and disposed by
							// the using block; the bold font is disposed in the finally block even
							// if GetDebugItem throws.
							using (Graphics graphics = TextViewCtrl.CreateGraphics())
							{
								try
								{
									return debugElement.GetDebugItem(graphics, font,
										new Rectangle(0, 0, m_InfoOverlayColumns["Name"].Width, m_InfoOverlayColumns["Name"].Height),
										new Point(location.X - overlayLeft - m_InfoOverlayColumns["Name"].Left, location.Y - TextViewCtrl.OverlayManager.BorderTopPX - visibleLineNoMouse * TextViewCtrl.LineHeightTotalPX));
								}
								finally
								{
									if (font != Font)
									{
										font.Dispose();
									}
								}
							}
						}
					}
				}
				else if (logicalLineNo == -1)
				{
					// Detail rows are resolved as in DrawLineContentDetails: walk back to the
					// owning real line and use the step count as the detail node index.
					int offset = 0;
					while (TreeObject.GetLogicalLineNo(visibleLineNoMouse) == -1 && visibleLineNoMouse > -1)
					{
						visibleLineNoMouse--;
						offset++;
					}
					if (visibleLineNoMouse > -1)
					{
						List<ITEDebugElement> debugDetailNodes = IECPLTextViewCtrl.DebugManager.GetDebugDetailNodes(visibleLineNoMouse);
						if (debugDetailNodes.Count > offset)
						{
							ITEDebugElement debugElement2 = debugDetailNodes[offset];
							if (Font != null)
							{
								Font font = Font;
								if (debugElement2.DebugItem.Node == TextViewCtrl.CaretHandler.CaretRangeNode.Node)
								{
									font = new Font(Font, FontStyle.Bold);
								}
								using (Graphics graphics = TextViewCtrl.CreateGraphics())
								{
									try
									{
										// visibleLineNoMouse + offset restores the hovered row, so
										// the point is relative to the top of the detail row
										// itself.
										return debugElement2.GetDebugItem(graphics, font,
											new Rectangle(0, 0, m_InfoOverlayColumns["Name"].Width, m_InfoOverlayColumns["Name"].Height),
											new Point(location.X - overlayLeft - m_InfoOverlayColumns["Name"].Left, location.Y - TextViewCtrl.OverlayManager.BorderTopPX - (visibleLineNoMouse + offset) * TextViewCtrl.LineHeightTotalPX));
									}
									finally
									{
										if (font != Font)
										{
											font.Dispose();
										}
									}
								}
							}
						}
					}
				}
			}

			// Reached when the name column gave no item; the value column returns the whole row's
			// item without any text measurement.
			if (location.X > overlayLeft + m_InfoOverlayColumns["Value"].Left && location.X < overlayLeft + m_InfoOverlayColumns["Value"].Left + m_InfoOverlayColumns["Value"].Width)
			{
				int visibleLineNoMouse2 = (location.Y - TextViewCtrl.OverlayManager.BorderTopPX) / TextViewCtrl.LineHeightTotalPX;
				int logicalLineNo2 = TreeObject.GetLogicalLineNo(visibleLineNoMouse2);
				if (logicalLineNo2 > -1)
				{
					Dictionary<int, ITEDebugElement> debugNodes2 = IECPLTextViewCtrl.DebugManager.GetDebugNodes();
					if (debugNodes2.ContainsKey(visibleLineNoMouse2))
					{
						return debugNodes2[visibleLineNoMouse2].DebugItem;
					}
				}
				else if (logicalLineNo2 == -1)
				{
					int offset2 = 0;
					while (TreeObject.GetLogicalLineNo(visibleLineNoMouse2) == -1 && visibleLineNoMouse2 > -1)
					{
						visibleLineNoMouse2--;
						offset2++;
					}
					if (visibleLineNoMouse2 > -1)
					{
						List<ITEDebugElement> debugDetailNodes2 = IECPLTextViewCtrl.DebugManager.GetDebugDetailNodes(visibleLineNoMouse2);
						if (debugDetailNodes2.Count > offset2)
						{
							return debugDetailNodes2[offset2].DebugItem;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the element, not the item, for tooltips, in any column the helper recognises; the
		/// column name is passed on so the element can choose the tooltip text for that column.
		/// </summary>
		private void DebugElementUnderMouse(Point location, out ITEDebugElement debugElement, out string columnName)
		{
			debugElement = null;
			if (!DebugOverlayTooltipHelper.GetOverlayColumnName(this, m_InfoOverlayColumns, location, out columnName))
			{
				return;
			}
			// The helper converts the cursor position to a visible line; real lines and detail
			// rows are then resolved as in DebugItemUnderMouse.
			int visibleLine = DebugOverlayTooltipHelper.GetOverlayLine(TextViewCtrl, location);
			int logicalLineNo = TreeObject.GetLogicalLineNo(visibleLine);
			if (logicalLineNo > -1)
			{
				Dictionary<int, ITEDebugElement> debugNodes = IECPLTextViewCtrl.DebugManager.GetDebugNodes();
				if (debugNodes.ContainsKey(visibleLine))
				{
					debugElement = debugNodes[visibleLine];
					return;
				}
			}
			else if (logicalLineNo == -1)
			{
				int offset = 0;
				while (TreeObject.GetLogicalLineNo(visibleLine) == -1 && visibleLine > -1)
				{
					visibleLine--;
					offset++;
				}
				if (visibleLine > -1)
				{
					List<ITEDebugElement> debugDetailNodes = IECPLTextViewCtrl.DebugManager.GetDebugDetailNodes(visibleLine);
					if (debugDetailNodes.Count > offset)
					{
						debugElement = debugDetailNodes[offset];
						return;
					}
				}
			}
		}
	}
}
