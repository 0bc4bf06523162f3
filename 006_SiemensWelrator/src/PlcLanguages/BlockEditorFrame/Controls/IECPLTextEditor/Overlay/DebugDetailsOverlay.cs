/*
 * Draws a detail table of the caret line's debug elements, with force icon, name, absolute
 * address, value and comment columns, and maps mouse positions back to those rows for tooltips and
 * hover hit tests. Draw first recomputes the column geometry in CalculateColumnsWidth, then
 * collects one background rectangle per row and column, fills them, and paints each row's content.
 * The column dictionary is shared state: the hit tests and the tooltip helper read the geometry
 * left by the most recent Draw. Hit tests treat the row that lies on the caret line as row 0, and
 * each row is LineHeightTotalPX tall.
 */
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using System.Collections.Generic;
using System.Drawing;
using DrawTextFormatFlags = Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay;

/// <summary>
/// Serves as the paint target of the debug details view and, through the explicitly implemented
/// IDebugTooltipProvider, as the tooltip source for the same cells.
/// </summary>
internal class DebugDetailsOverlay : InfoDetailsOverlayBase, IDebugTooltipProvider
{
    /// <summary>
    /// Used only to check that the caret line has a visible node before anything is drawn.
    /// </summary>
    private readonly IPLITree m_TreeObject;

    /// <summary>
    /// Keyed by the fixed names "Force", "Name", "Absolut", "Value" and "Comment", and every method
    /// indexes by these strings, so a renamed key must change everywhere. Absolut and Comment stay
    /// in the dictionary when hidden and are given zero geometry.
    /// </summary>
    private readonly Dictionary<string, InfoOverlayColumn> m_InfoOverlayColumns = new();

    /// <summary>
    /// Text color for rows whose value is current, set in InitDrawSettings.
    /// </summary>
    private Color m_InfoActiveForeColor;

    /// <summary>
    /// Text color for rows that have a debug value with a nonzero DebugValueAge, set in
    /// InitDrawSettings.
    /// </summary>
    private Color m_InfoInactiveForeColor;

    /// <summary>
    /// Assigned from outside this class; when its DebugInfoUId matches a row's item, that row's
    /// value cell is filled with the item's ItemIsChangeableColor instead of its normal back color.
    /// </summary>
    public ITEDebugItem DebugItemValueIsChangeableAndUnderMouse { get; set; }

    /// <summary>
    /// All five columns start with the same details back color, and Draw later fills every column
    /// with the Force column's color.
    /// </summary>
    internal DebugDetailsOverlay(IPLITextView textViewCtrl, DebugOverlay debugOverlay)
        : base(textViewCtrl)
    {
        m_TreeObject = textViewCtrl.ViewLogic.PLLogic.Tree;
        Color detailsOverlayBackColor = textViewCtrl.DrawSettings.DetailsOverlayBackColor;
        m_InfoOverlayColumns.Add("Force", new InfoOverlayColumn
        {
            BackColor = detailsOverlayBackColor
        });
        m_InfoOverlayColumns.Add("Name", new InfoOverlayColumn
        {
            BackColor = detailsOverlayBackColor
        });
        m_InfoOverlayColumns.Add("Absolut", new InfoOverlayColumn
        {
            BackColor = detailsOverlayBackColor
        });
        m_InfoOverlayColumns.Add("Value", new InfoOverlayColumn
        {
            BackColor = detailsOverlayBackColor
        });
        m_InfoOverlayColumns.Add("Comment", new InfoOverlayColumn
        {
            BackColor = detailsOverlayBackColor
        });
        InfoOverlay = debugOverlay;
    }

    /// <summary>
    /// Both outputs start as empty strings, so a cursor outside any populated cell yields empty
    /// tooltip and cascade text.
    /// </summary>
    void IDebugTooltipProvider.GetTooltipText(Point cursorPosition, out string tooltipText, out string cascadeText)
    {
        tooltipText = string.Empty;
        cascadeText = string.Empty;
        // Finds the row element and the column name under the cursor so the element can build
        // column-specific text.
        DebugElementUnderMouse(cursorPosition, out var debugElement, out var columnName);
        if (debugElement != null)
        {
            debugElement.GetTooltipText(columnName, out tooltipText, out cascadeText);
        }
    }

    /// <summary>
    /// Uses the same column dictionary as Draw, so the rectangle matches the geometry of the last
    /// paint.
    /// </summary>
    Rectangle IDebugTooltipProvider.GetTooltipRectangle(Point cursorPosition)
    {
        return DebugOverlayTooltipHelper.GetContainingCellRectangle(base.TextViewCtrl, this, m_InfoOverlayColumns, cursorPosition);
    }

    /// <summary>
    /// Falls back to black for active text and mid grey for inactive text when the draw settings
    /// are not the IEC editor type.
    /// </summary>
    public override void InitDrawSettings()
    {
        base.InitDrawSettings();
        if (base.TextViewCtrl.DrawSettings is IECPLTextEditorDrawSettings iECPLTextEditorDrawSettings)
        {
            m_InfoActiveForeColor = iECPLTextEditorDrawSettings.InfoActiveForeColor;
            m_InfoInactiveForeColor = iECPLTextEditorDrawSettings.InfoInactiveForeColor;
        }
        else
        {
            m_InfoActiveForeColor = Color.FromArgb(0, 0, 0);
            m_InfoInactiveForeColor = Color.FromArgb(127, 127, 127);
        }
    }

    public override void Draw(Graphics grfx)
    {
        // Rectangle lists are rebuilt on every paint; without clearing, rows from earlier paints
        // would accumulate and be filled again.
        m_InfoOverlayColumns["Force"].ColumnRectangles.Clear();
        m_InfoOverlayColumns["Name"].ColumnRectangles.Clear();
        m_InfoOverlayColumns["Absolut"].ColumnRectangles.Clear();
        m_InfoOverlayColumns["Value"].ColumnRectangles.Clear();
        m_InfoOverlayColumns["Comment"].ColumnRectangles.Clear();
        // Must run before FillBackgroundRectangles and DrawLineContent, which read each column's
        // Left, Width and Height.
        CalculateColumnsWidth();
        // Nothing is drawn when the caret line has no visible node.
        if (m_TreeObject.FirstVisibleNodeOfLine(base.TextViewCtrl.CaretPositionRC.Y) != null)
        {
            List<ITEDebugElement> debugDetailNodes = IECPLTextViewCtrl.DebugManager.GetDebugDetailNodes(base.TextViewCtrl.CaretPositionRC.Y);
            for (int i = 0; i < debugDetailNodes.Count; i++)
            {
                // One background row per element; with LineHeightTotalPX 20 and three elements the
                // row tops are 0, 20 and 40, each shifted down by half the line gap.
                FillBackgroundRectangles(i * base.TextViewCtrl.LineHeightTotalPX);
            }
            // Every column is filled with one color: the shared details back color, or the active
            // cursor line color when that line is highlighted.
            Color color = m_InfoOverlayColumns["Force"].BackColor;
            if (base.TextViewCtrl.HasActiveCursorLine)
            {
                color = base.TextViewCtrl.ActiveCursorLineColor;
            }
            // Hidden columns received no rectangles in FillBackgroundRectangles, so their fills
            // paint nothing.
            Renderer.FillRectangles(grfx, color, m_InfoOverlayColumns["Force"].ColumnRectangles);
            Renderer.FillRectangles(grfx, color, m_InfoOverlayColumns["Name"].ColumnRectangles);
            Renderer.FillRectangles(grfx, color, m_InfoOverlayColumns["Absolut"].ColumnRectangles);
            Renderer.FillRectangles(grfx, color, m_InfoOverlayColumns["Value"].ColumnRectangles);
            Renderer.FillRectangles(grfx, color, m_InfoOverlayColumns["Comment"].ColumnRectangles);
            for (int j = 0; j < debugDetailNodes.Count; j++)
            {
                DrawLineContent(grfx, j, debugDetailNodes[j]);
            }
        }
    }

    /// <summary>
    /// Paints one row. Returns without drawing when no font is set or the element is null.
    /// </summary>
    private void DrawLineContent(Graphics grfx, int lineNo, ITEDebugElement debugElement)
    {
        if (Font == null || debugElement == null)
        {
            return;
        }
        // Worked example: LineHeightTotalPX 20 and LineHeightPX 16 give lineGap 4, so row 2 has
        // rowTop 40 and centredRowTop 42. Fills and icons use the centred top, text uses rowTop.
        int rowTop = lineNo * base.TextViewCtrl.LineHeightTotalPX;
        int lineGap = base.TextViewCtrl.LineHeightTotalPX - base.TextViewCtrl.LineHeightPX;
        int centredRowTop = rowTop + lineGap / 2;
        Font font = Font;
        // The row whose item belongs to the caret's node is drawn bold. That font is created here
        // and disposed at the end of the method.
        if (debugElement.DebugItem.Node == base.TextViewCtrl.CaretHandler.CaretRangeNode.Node)
        {
            font = new Font(Font, FontStyle.Bold);
        }
        // Grey text marks an item that has a debug value with a nonzero DebugValueAge; all other
        // items, including those without a value, use the active color.
        Color color = debugElement.DebugItem.HasDebugValue && debugElement.DebugItem.DebugValueAge != 0 ? m_InfoInactiveForeColor : m_InfoActiveForeColor;
        // The element supplies colored sub-rectangles within the name cell, inset by one gap on
        // each side. Entries with Color.Empty or a null list are skipped.
        Dictionary<Color, List<Rectangle>> dictionary = debugElement.NameBackColorRectangles(grfx, font, new Rectangle(m_InfoOverlayColumns["Name"].Left + lineGap, centredRowTop, m_InfoOverlayColumns["Name"].Width - lineGap * 2, m_InfoOverlayColumns["Name"].Height));
        foreach (KeyValuePair<Color, List<Rectangle>> item in dictionary)
        {
            if (item.Key != System.Drawing.Color.Empty && item.Value != null)
            {
                Renderer.FillRectangles(grfx, item.Key, item.Value);
            }
        }
        // No icon is drawn when the evaluated force icon type is 0.
        OverlayIcons forceIconType = ForceIconTypeEvaluator.GetForceIconType(debugElement.MarkFlag, debugElement.Ident);
        if (forceIconType != 0)
        {
            Icon icon = OverlayIcon(forceIconType);
            Renderer.DrawIcon(grfx, icon, new Rectangle(m_InfoOverlayColumns["Force"].Left, centredRowTop, m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));
        }
        // An element's own ForeColor, when set, overrides the active or inactive color for the
        // name only.
        Renderer.TextOut(grfx, debugElement.DisplayName, font, new Rectangle(m_InfoOverlayColumns["Name"].Left + lineGap, rowTop, m_InfoOverlayColumns["Name"].Width - lineGap * 2, m_InfoOverlayColumns["Name"].Height), debugElement.ForeColor != System.Drawing.Color.Empty ? debugElement.ForeColor : color, DrawTextFormatFlags.DT_LEFT | DrawTextFormatFlags.DT_TOP | DrawTextFormatFlags.DT_NOPREFIX | DrawTextFormatFlags.DT_END_ELLIPSIS);
        // The absolute address is drawn right-aligned and only while absolute info mode is on,
        // matching the column that CalculateColumnsWidth sized.
        if (IECPLTextViewCtrl.AbsolutInfoMode)
        {
            Renderer.TextOut(grfx, debugElement.AbsoluteDisplayValue, font, new Rectangle(m_InfoOverlayColumns["Absolut"].Left + lineGap, rowTop, m_InfoOverlayColumns["Absolut"].Width - lineGap * 2, m_InfoOverlayColumns["Absolut"].Height), color, DrawTextFormatFlags.DT_RIGHT | DrawTextFormatFlags.DT_TOP | DrawTextFormatFlags.DT_NOPREFIX | DrawTextFormatFlags.DT_END_ELLIPSIS);
        }
        // The value cell gets a background only when the item has a back color. The hovered
        // changeable item swaps it for ItemIsChangeableColor through a cast to DebugItem.
        if (!debugElement.DebugItem.BackColor.IsEmpty)
        {
            Color itemIsChangeableColor = debugElement.DebugItem.BackColor;
            if (DebugItemValueIsChangeableAndUnderMouse?.DebugInfoUId == debugElement.DebugItem.DebugInfoUId)
            {
                itemIsChangeableColor = ((DebugItem)debugElement.DebugItem).ItemIsChangeableColor;
            }
            Renderer.FillRectangle(grfx, itemIsChangeableColor, new Rectangle(m_InfoOverlayColumns["Value"].Left, centredRowTop, m_InfoOverlayColumns["Value"].Width, m_InfoOverlayColumns["Value"].Height));
        }
        Renderer.TextOut(grfx, debugElement.DebugItem.OutputString, font, new Rectangle(m_InfoOverlayColumns["Value"].Left + lineGap, rowTop, m_InfoOverlayColumns["Value"].Width - lineGap * 2, m_InfoOverlayColumns["Value"].Height), color, DrawTextFormatFlags.DT_RIGHT | DrawTextFormatFlags.DT_TOP | DrawTextFormatFlags.DT_NOPREFIX | DrawTextFormatFlags.DT_END_ELLIPSIS);
        // The comment text is looked up by the element's identifier and drawn only when a comment
        // mode other than None is active.
        if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
        {
            string comment = IECPLTextViewCtrl.GetComment(debugElement.Ident);
            Renderer.TextOut(grfx, comment, font, new Rectangle(m_InfoOverlayColumns["Comment"].Left + lineGap, rowTop, m_InfoOverlayColumns["Comment"].Width - lineGap * 2, m_InfoOverlayColumns["Comment"].Height), color, DrawTextFormatFlags.DT_LEFT | DrawTextFormatFlags.DT_TOP | DrawTextFormatFlags.DT_NOPREFIX | DrawTextFormatFlags.DT_END_ELLIPSIS);
        }
        // Disposes only a bold font created above, never the shared overlay font.
        if (font != Font)
        {
            font.Dispose();
        }
    }

    /// <summary>
    /// Calculates and sets the size und position of the columns of the overlay in dependency of
    /// the size of the overlay and the width of its content.
    /// </summary>
    protected void CalculateColumnsWidth()
    {
        int lineGap = base.TextViewCtrl.LineHeightTotalPX - base.TextViewCtrl.LineHeightPX;
        // Name and Value are always shown, and Absolut and Comment each add one text column.
        int textColumns = 2;
        if (IECPLTextViewCtrl.AbsolutInfoMode)
        {
            textColumns++;
        }
        if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
        {
            textColumns++;
        }
        int contentWidth = WidthPX - base.PaddingLeftPX - base.PaddingRightPX;
        // Space left after the force column and one gap per text column, used for proportional
        // widths.
        int freeWidth = contentWidth - base.TextViewCtrl.LineHeightPX - lineGap * textColumns;
        int columnLeft = 0;
        int width = base.TextViewCtrl.LineHeightPX;
        m_InfoOverlayColumns["Force"].Left = columnLeft;
        m_InfoOverlayColumns["Force"].Height = base.TextViewCtrl.LineHeightPX;
        m_InfoOverlayColumns["Force"].Width = width;
        columnLeft += width + lineGap;
        // A positive splitter position fixes the right edge of a column. Otherwise widths come in
        // parts of 1 + 2 * textColumns, three for Name and two for Absolut. Example: contentWidth
        // 1000, LineHeightPX 20, lineGap 5 and four text columns give freeWidth 960, Name at 25
        // with width 320, Absolut at 350 with width 213, Value at 568 with width 144, and Comment
        // at 717 with width 283.
        if (GetSplitterPX(0) > 0)
        {
            width = GetSplitterPX(0) - columnLeft - lineGap;
        }
        else
        {
            width = (int)((double)(freeWidth * 3) / (1 + textColumns * 2));
        }
        m_InfoOverlayColumns["Name"].Left = columnLeft;
        m_InfoOverlayColumns["Name"].Height = base.TextViewCtrl.LineHeightPX;
        m_InfoOverlayColumns["Name"].Width = width;
        if (IECPLTextViewCtrl.AbsolutInfoMode)
        {
            columnLeft += width + lineGap;
            if (GetSplitterPX(1) > 0)
            {
                width = GetSplitterPX(1) - columnLeft - lineGap;
            }
            else if (GetSplitterPX(2) > 0 && IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None && GetSplitterPX(2) - columnLeft > 2 * base.TextViewCtrl.LineHeightPX + lineGap)
            {
                width = (int)((double)(GetSplitterPX(2) - columnLeft) / 2.0);
            }
            else
            {
                width = (int)((double)(freeWidth * 2) / (1 + textColumns * 2));
            }
            m_InfoOverlayColumns["Absolut"].Left = columnLeft;
            m_InfoOverlayColumns["Absolut"].Height = base.TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Absolut"].Width = width;
        }
        else
        {
            // A hidden absolute column gets zero geometry, so hit tests and fills ignore it.
            m_InfoOverlayColumns["Absolut"].Left = 0;
            m_InfoOverlayColumns["Absolut"].Height = 0;
            m_InfoOverlayColumns["Absolut"].Width = 0;
        }
        // Here width holds the width of the column placed last, Absolut or Name, so Value starts
        // one gap after it.
        columnLeft += width + lineGap;
        // Value width is the rest of the content when comments are hidden; with comments it runs
        // to the comment splitter, or without one gets an equal share of the remaining width.
        width = ((IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None) ? ((GetSplitterPX(2) <= 0) ? ((contentWidth - columnLeft) / (textColumns - 1)) : (GetSplitterPX(2) - columnLeft - lineGap)) : (contentWidth - columnLeft));
        m_InfoOverlayColumns["Value"].Left = columnLeft;
        m_InfoOverlayColumns["Value"].Height = base.TextViewCtrl.LineHeightPX;
        m_InfoOverlayColumns["Value"].Width = width;
        if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
        {
            columnLeft += width + lineGap;
            // The comment column takes whatever width remains up to the content edge.
            width = contentWidth - columnLeft;
            m_InfoOverlayColumns["Comment"].Left = columnLeft;
            m_InfoOverlayColumns["Comment"].Height = base.TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Comment"].Width = width;
        }
        else
        {
            m_InfoOverlayColumns["Comment"].Left = 0;
            m_InfoOverlayColumns["Comment"].Height = 0;
            m_InfoOverlayColumns["Comment"].Width = 0;
        }
    }

    private void FillBackgroundRectangles(int top)
    {
        // Shifts the top by half the line gap so backgrounds line up with the centred fills in
        // DrawLineContent.
        top += (base.TextViewCtrl.LineHeightTotalPX - base.TextViewCtrl.LineHeightPX) / 2;
        m_InfoOverlayColumns["Force"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Force"].Left, top, m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));
        m_InfoOverlayColumns["Name"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Name"].Left, top, m_InfoOverlayColumns["Name"].Width, m_InfoOverlayColumns["Name"].Height));
        if (IECPLTextViewCtrl.AbsolutInfoMode)
        {
            m_InfoOverlayColumns["Absolut"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Absolut"].Left, top, m_InfoOverlayColumns["Absolut"].Width, m_InfoOverlayColumns["Absolut"].Height));
        }
        m_InfoOverlayColumns["Value"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Value"].Left, top, m_InfoOverlayColumns["Value"].Width, m_InfoOverlayColumns["Value"].Height));
        if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
        {
            m_InfoOverlayColumns["Comment"].ColumnRectangles.Add(new Rectangle(m_InfoOverlayColumns["Comment"].Left, top, m_InfoOverlayColumns["Comment"].Width, m_InfoOverlayColumns["Comment"].Height));
        }
    }

    /// <summary>
    /// Returns the debug item under the mouse in the name or value column, or null. Both column
    /// bounds are exclusive, and only rows of the caret line's element list are considered.
    /// </summary>
    internal ITEDebugItem DebugItemUnderMouse(Point location)
    {
        int contentLeft = LeftPX + base.PaddingLeftPX;
        if (location.X > contentLeft + m_InfoOverlayColumns["Name"].Left && location.X < contentLeft + m_InfoOverlayColumns["Name"].Left + m_InfoOverlayColumns["Name"].Width)
        {
            int y = base.TextViewCtrl.CaretPositionRC.Y;
            int rowIndex = (location.Y - base.TextViewCtrl.OverlayManager.BorderTopPX) / base.TextViewCtrl.LineHeightTotalPX - base.TextViewCtrl.CaretPositionRC.Y;
            // The caret line must not be above the first visible line, and the mouse must not be
            // above the first row.
            if (y >= base.TextViewCtrl.VisibleLocationRC.Y && rowIndex >= 0)
            {
                List<ITEDebugElement> debugDetailNodes = IECPLTextViewCtrl.DebugManager.GetDebugDetailNodes(y);
                if (debugDetailNodes.Count > rowIndex)
                {
                    ITEDebugElement iTEDebugElement = debugDetailNodes[rowIndex];
                    if (Font != null)
                    {
                        Font font = Font;
                        // Uses the same bold rule as DrawLineContent so text measurement for the
                        // hit test matches what was painted.
                        if (iTEDebugElement.DebugItem.Node == base.TextViewCtrl.CaretHandler.CaretRangeNode.Node)
                        {
                            font = new Font(Font, FontStyle.Bold);
                        }
                        ITEDebugItem debugItem;
                        using (Graphics graphics = base.TextViewCtrl.CreateGraphics())
                        {
                            // The point is made relative to the name cell: X from the cell's left
                            // edge, Y from the top of the hovered row.
                            debugItem = iTEDebugElement.GetDebugItem(graphics, font, new Rectangle(0, 0, m_InfoOverlayColumns["Name"].Width, m_InfoOverlayColumns["Name"].Height), new Point(location.X - contentLeft - m_InfoOverlayColumns["Name"].Left, location.Y - base.TextViewCtrl.OverlayManager.BorderTopPX - (y + rowIndex) * base.TextViewCtrl.LineHeightTotalPX));
                        }
                        if (font != Font)
                        {
                            font.Dispose();
                        }
                        return debugItem;
                    }
                }
            }
        }
        // In the value column the row's own item is returned directly, without measuring
        // sub-items.
        if (location.X > contentLeft + m_InfoOverlayColumns["Value"].Left && location.X < contentLeft + m_InfoOverlayColumns["Value"].Left + m_InfoOverlayColumns["Value"].Width)
        {
            int y2 = base.TextViewCtrl.CaretPositionRC.Y;
            int rowIndex = (location.Y - base.TextViewCtrl.OverlayManager.BorderTopPX) / base.TextViewCtrl.LineHeightTotalPX - base.TextViewCtrl.CaretPositionRC.Y;
            if (y2 >= base.TextViewCtrl.VisibleLocationRC.Y && rowIndex >= 0)
            {
                List<ITEDebugElement> debugDetailNodes2 = IECPLTextViewCtrl.DebugManager.GetDebugDetailNodes(y2);
                if (debugDetailNodes2.Count > rowIndex)
                {
                    return debugDetailNodes2[rowIndex].DebugItem;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Leaves debugElement null when the helper finds no column or the row lies outside the caret
    /// line's element list. columnName is whatever the helper reports.
    /// </summary>
    private void DebugElementUnderMouse(Point location, out ITEDebugElement debugElement, out string columnName)
    {
        debugElement = null;
        if (DebugOverlayTooltipHelper.GetOverlayColumnName(this, m_InfoOverlayColumns, location, out columnName))
        {
            int y = base.TextViewCtrl.CaretPositionRC.Y;
            // The helper gives the absolute overlay line, which is made relative to the caret line
            // as in DebugItemUnderMouse.
            int rowIndex = DebugOverlayTooltipHelper.GetOverlayLine(base.TextViewCtrl, location) - base.TextViewCtrl.CaretPositionRC.Y;
            if (y >= base.TextViewCtrl.VisibleLocationRC.Y && rowIndex >= 0)
            {
                List<ITEDebugElement> debugDetailNodes = IECPLTextViewCtrl.DebugManager.GetDebugDetailNodes(y);
                if (debugDetailNodes.Count > rowIndex)
                {
                    debugElement = debugDetailNodes[rowIndex];
                }
            }
        }
    }
}
