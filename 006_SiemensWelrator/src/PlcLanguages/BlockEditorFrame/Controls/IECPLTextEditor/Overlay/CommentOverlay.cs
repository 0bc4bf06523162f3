/*
 * Draws a side overlay next to the text editor with four columns for each visible line: an
 * indicator icon, a force icon, a tag's display name and that tag's comment. CalculateColumns
 * works out each column's left edge and width from the overlay width and the first splitter.
 * UpdateColumns copies the Name and Comment widths back to the editor control, and InitWidthPX
 * rebuilds the default overlay width from those stored widths. On each paint, Draw clears the
 * background rectangles that FillBackgroundRectangles collects, and DrawOverlay fills them before
 * walking the visible lines. Text lines go through DrawLineContent, extra detail rows go through
 * DrawLineContentDetails, and both end in DrawContent.
 */
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Automation.UI.Win32;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInterface;
using Siemens.Welrator.Lang.Infrastructure.Impl;
using Siemens.Welrator.Lang.NamedValueTypes.PLInterface.SimaticDatatype;
using Siemens.Welrator.Lang.NamedValueTypes.PLInterface.SimaticDatatype.Const;
using Siemens.Welrator.Lang.NamedValueTypes.PLInterface.SimaticDatatype.Deref;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.PLInterface.Ident;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
    /// <summary>
    /// Comment Overlay.
    /// </summary>
    internal class CommentOverlay : InfoOverlayBase
    {
        /// <summary>
        /// Columns keyed by fixed names. Every lookup in this class uses the literals "Indicator",
        /// "Force", "Name" and "Comment", so a key renamed in the constructor makes those indexers
        /// throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, InfoOverlayColumn> m_InfoOverlayColumns = new Dictionary<string, InfoOverlayColumn>();

        /// <summary>
        /// Text color for names and comments. It is set in InitDrawSettings and falls back to black
        /// when the draw settings are not IECPLTextEditorDrawSettings.
        /// </summary>
        private Color m_InfoActiveForeColor;

        /// <summary>
        /// Reentrancy guard for CalculateColumns. While a calculation runs, a nested call returns
        /// at once instead of laying out the columns again.
        /// </summary>
        private bool m_CalculateColumnsIsRunning;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="textEditor">Parent TextViewCtrl.</param>
        public CommentOverlay(PLITextView textEditor) : base(textEditor)
        {
            // The Indicator column gets its own back color, and the other three columns share the
            // details back color.
            Color indicatorColumnBackColor = textEditor.DrawSettings.DetailsOverlayIndicatorBackColor;
            Color detailColumnBackColor = textEditor.DrawSettings.DetailsOverlayBackColor;

            // Dictionary.Add throws on a duplicate key, so each column name may appear only once
            // here.
            m_InfoOverlayColumns.Add(
                "Indicator",
                new InfoOverlayColumn { BackColor = indicatorColumnBackColor });

            m_InfoOverlayColumns.Add(
                "Force",
                new InfoOverlayColumn { BackColor = detailColumnBackColor });

            m_InfoOverlayColumns.Add(
                "Name",
                new InfoOverlayColumn { BackColor = detailColumnBackColor });

            m_InfoOverlayColumns.Add(
                "Comment",
                new InfoOverlayColumn { BackColor = detailColumnBackColor });
        }

        /// <inheritdoc />
        protected override void UpdateColumns()
        {
            // The Name width is always stored. A Comment width of zero keeps the editor's previous
            // value, so an unset column does not reset the stored width to nothing.
            IECPLTextViewCtrl.ColumnNameWidth = m_InfoOverlayColumns["Name"].Width;
            IECPLTextViewCtrl.ColumnCommentWidth = m_InfoOverlayColumns["Comment"].Width != 0
                ? m_InfoOverlayColumns["Comment"].Width
                : IECPLTextViewCtrl.ColumnCommentWidth;

            base.UpdateColumns();
        }

        /// <summary>
        /// Returns the default width of the overlay in pixels.
        /// </summary>
        protected override int InitWidthPX
        {
            get
            {
                // The gap between the total line height and the text height works as the splitter
                // width. Example: LineHeightPX 16 and LineHeightTotalPX 20 give a gap of 4, an
                // icon width of 2*16 + 2*4 = 40 and a splitter of 4. With Name 100 and Comment 200
                // the width is 40 + 100 + 4 + 200 = 344 before padding.
                int iconWidth = 2 * TextViewCtrl.LineHeightPX + 2 * (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX);
                int splitterWidth = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
                int initialWidth = iconWidth + IECPLTextViewCtrl.ColumnNameWidth + splitterWidth + IECPLTextViewCtrl.ColumnCommentWidth;

                initialWidth += PaddingLeftPX;
                initialWidth += PaddingRightPX;

                return initialWidth;
            }
        }

        /// <summary>
        /// Computes the invidual sizes and solid points of the columns and sets them.
        /// </summary>
        protected override void CalculateColumns()
        {
            // Leaves the columns unchanged when this call is nested inside a running calculation.
            if (m_CalculateColumnsIsRunning)
            {
                return;
            }

            m_CalculateColumnsIsRunning = true;

            int splitterWidth = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
            // columnCount counts only the resizable Name and Comment columns. totalColumnsWidth
            // removes the two fixed icon columns and three splitters. Example: WidthPX 400 with
            // padding 5 on each side gives totalWidth 390, and with a line height of 16 and a
            // splitter of 4, totalColumnsWidth is 390 - 32 - 12 = 346.
            int columnCount = 2;
            int totalWidth = WidthPX - PaddingLeftPX - PaddingRightPX;
            int totalColumnsWidth = totalWidth - TextViewCtrl.LineHeightPX * 2 - splitterWidth * (columnCount + 1);
            int offset = 0;
            int colWidth = TextViewCtrl.LineHeightPX;

            // Indicator starts at offset 0 and is one line height wide and high, which makes it a
            // square icon cell.
            m_InfoOverlayColumns["Indicator"].Left = offset;
            m_InfoOverlayColumns["Indicator"].Height = TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Indicator"].Width = colWidth;

            // Moves past Indicator and one splitter. Force is also one line height wide, so Name
            // starts at 16 + 4 + 16 + 4 = 40 in the example.
            offset += colWidth + splitterWidth;
            colWidth = TextViewCtrl.LineHeightPX;

            m_InfoOverlayColumns["Force"].Left = offset;
            m_InfoOverlayColumns["Force"].Height = TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Force"].Width = colWidth;

            offset += colWidth + splitterWidth;
            // When splitter 0 is set, Name ends one splitter width before it: a splitter at 300
            // gives 300 - 40 - 4 = 256. Otherwise Name takes 3/5 of totalColumnsWidth: 346 * 3 / 5
            // = 207.6, truncated to 207.
            colWidth = GetSplitterPX(0) > 0 ? GetSplitterPX(0) - offset - splitterWidth : (int)(totalColumnsWidth * 3d / (1 + columnCount * 2));

            m_InfoOverlayColumns["Name"].Left = offset;
            m_InfoOverlayColumns["Name"].Height = TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Name"].Width = colWidth;

            offset += colWidth + splitterWidth;
            // Comment takes whatever width is left. With Name at 207 the offset becomes 40 + 207 +
            // 4 = 251, so Comment is 390 - 251 = 139.
            colWidth = totalWidth - offset;

            m_InfoOverlayColumns["Comment"].Left = offset;
            m_InfoOverlayColumns["Comment"].Height = TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Comment"].Width = colWidth;

            // The minimum splitter position keeps Name at least ColumnMinSizePX wide.
            SetMinSplitterPX(0, m_InfoOverlayColumns["Name"].Left + splitterWidth + ColumnMinSizePX);
            // Stores the splitter at Name's right edge plus one splitter width. This mirrors the
            // formula on the Name line, so the next run gives back the same width: 40 + 256 + 4 =
            // 300, and 300 - 40 - 4 = 256.
            SetSplitterPX(0, m_InfoOverlayColumns["Name"].Width + m_InfoOverlayColumns["Name"].Left + splitterWidth);

            // Clears the guard so later calls lay out the columns again.
            m_CalculateColumnsIsRunning = false;
        }

        /// <summary>
        /// Creates the detail overlay.
        /// </summary>
        protected override void CreateDetailsOverlay()
        {
            // The details overlay gets this overlay as its owner along with the text view.
            DetailsOverlay = new CommentDetailsOverlay(TextViewCtrl, this);
            DetailsOverlay.Init(1);
        }

        /// <summary>
        /// Calculates the number of lines a comment takes.
        /// </summary>
        /// <param name="visibleLineNumber">The visible line number.</param>
        /// <returns>The number of detail lines.</returns>
        protected override int DetailsOverlayLinesCount(int visibleLineNumber)
        {
            // With no IEC text view control there are no comment nodes, so the entry takes no
            // detail lines.
            if (IECPLTextViewCtrl == null)
            {
                return 0;
            }

            // The number of detail nodes for the line is the number of overlay rows that line's
            // entry needs. DrawLineContent shows an indicator icon only when this count is above
            // one.
            List<ITEAbsolutInfoNode> nodes = IECPLTextViewCtrl.GetCommentDetailNodes(visibleLineNumber);

            return nodes.Count;
        }

        /// <inheritdoc/>
        protected override int DetailsOverlayLinesCountAll(int lineNo)
        {
            // Returns the same count as DetailsOverlayLinesCount for the given line number.
            return this.DetailsOverlayLinesCount(lineNo);
        }

        /// <summary>
        /// Draws the overlay.
        /// </summary>
        /// <param name="grfx">The graphics object used to draw.</param>
        public override void Draw(Graphics grfx)
        {
            // FillBackgroundRectangles appends to these lists, so clearing them first stops
            // rectangles from one paint piling up in the next.
            m_InfoOverlayColumns["Indicator"].ColumnRectangles.Clear();
            m_InfoOverlayColumns["Force"].ColumnRectangles.Clear();
            m_InfoOverlayColumns["Name"].ColumnRectangles.Clear();
            m_InfoOverlayColumns["Comment"].ColumnRectangles.Clear();

            base.Draw(grfx);
        }

        /// <summary>
        /// Draws the overlay content.
        /// </summary>
        /// <param name="grfx">The graphics object used to draw.</param>
        /// <param name="linesToDraw">The number of lines to draw for a comment.</param>
        /// <param name="visibleLineNumber">The visible line number for the first comment line.</param>
        /// <param name="absolutePos">The common drawing start position.</param>
        protected override void DrawOverlay(Graphics grfx, int linesToDraw, int visibleLineNumber, Point absolutePos)
        {
            // Backgrounds are filled first, so the active-line highlight, icons and text drawn per
            // line appear on top of them.
            Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Indicator"].BackColor, m_InfoOverlayColumns["Indicator"].ColumnRectangles);
            Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Force"].BackColor, m_InfoOverlayColumns["Force"].ColumnRectangles);
            Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Name"].BackColor, m_InfoOverlayColumns["Name"].ColumnRectangles);
            Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Comment"].BackColor, m_InfoOverlayColumns["Comment"].ColumnRectangles);

            // The nodes are keyed by visible line number. A line with no entry passes null, and
            // DrawLineContent then draws only the cursor highlight.
            Dictionary<int, ITEAbsolutInfoNode> nodes = IECPLTextViewCtrl.GetCommentNodes();

            for (int i = 0; i < linesToDraw; i++)
            {
                // A logical line number of 0 or more means a real text line. -1 marks a detail row
                // that belongs to the logical line above it. Any other value draws nothing, but
                // the loop still moves down a row.
                int logicalLineNo = TreeObject.GetLogicalLineNo(visibleLineNumber);

                if (logicalLineNo > -1)
                {
                    DrawLineContent(grfx, logicalLineNo, absolutePos.Y, visibleLineNumber, nodes.ContainsKey(visibleLineNumber) ? nodes[visibleLineNumber] : null);
                }
                else if (logicalLineNo == -1)
                {
                    this.DrawLineContentDetails(grfx, visibleLineNumber, absolutePos.Y);
                }

                // Each row moves down by the full line height, gap included, to match the editor's
                // line spacing.
                absolutePos.Y += TextViewCtrl.LineHeightTotalPX;

                visibleLineNumber++;
            }
        }

        /// <inheritdoc />
        public override void InitDrawSettings()
        {
            base.InitDrawSettings();

            var settings = TextViewCtrl.DrawSettings as IECPLTextEditorDrawSettings;
            // Settings of another type, or null, leave the text color black.
            m_InfoActiveForeColor = settings?.InfoActiveForeColor ?? Color.FromArgb(0, 0, 0);
        }

        /// <summary>
        /// Fills column background rectangles.
        /// </summary>
        /// <param name="top">The top position of the overlay.</param>
        protected override void FillBackgroundRectangles(int top)
        {
            // Moves the rectangles down by half the gap to center them vertically in the line. A
            // gap of 4 moves them 2 pixels.
            top += (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;

            m_InfoOverlayColumns["Indicator"].ColumnRectangles.Add(
                new Rectangle(m_InfoOverlayColumns["Indicator"].Left, top, m_InfoOverlayColumns["Indicator"].Width, m_InfoOverlayColumns["Indicator"].Height));

            m_InfoOverlayColumns["Force"].ColumnRectangles.Add(
                new Rectangle(m_InfoOverlayColumns["Force"].Left, top, m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));

            m_InfoOverlayColumns["Name"].ColumnRectangles.Add(
                new Rectangle(m_InfoOverlayColumns["Name"].Left, top, m_InfoOverlayColumns["Name"].Width, m_InfoOverlayColumns["Name"].Height));

            m_InfoOverlayColumns["Comment"].ColumnRectangles.Add(
                new Rectangle(m_InfoOverlayColumns["Comment"].Left, top, m_InfoOverlayColumns["Comment"].Width, m_InfoOverlayColumns["Comment"].Height));
        }

        /// <summary>
        /// Handles comment mode changed event.
        /// Calculates columns width if comment mode is comment or alternative.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        protected override void HandleCommentModeChanged(object sender, EventArgs e)
        {
            // The layout is recalculated only when comments are shown. The invalidation below runs
            // in every mode, so hiding comments still repaints the area.
            if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.NoComment)
            {
                CalculateColumns();
            }

            Rectangle invalidateRectangle = Rectangle.Empty;

            // The repaint area starts at the first visible text column in pixels and covers the
            // left border plus the visible text width, across the overlay's own vertical extent.
            invalidateRectangle.X = TextViewCtrl.VisibleLocationRC.X * TextViewCtrl.CharSizePX.Width;
            invalidateRectangle.Y = TopPX;
            invalidateRectangle.Width = TextViewCtrl.OverlayManager.BorderLeftPX + (TextViewCtrl.VisibleSizeRC.Width * TextViewCtrl.CharSizePX.Width);
            invalidateRectangle.Height = HeightPX;

            TextViewCtrl.Invalidate(invalidateRectangle);
        }

        /// <summary>
        /// Gets the column information as string.
        /// </summary>
        /// <returns>The column information.</returns>
        internal override string GetInfoColumnInformation()
        {
            // With no columns registered, the base class supplies the text.
            if (m_InfoOverlayColumns.Count == 0)
            {
                return base.GetInfoColumnInformation();
            }

            StringBuilder sb = new StringBuilder();

            foreach (var infoCol in m_InfoOverlayColumns)
            {
                // Writes two lines per column, for example "ColumnInfo Left Name : 40" and
                // "ColumnInfo Width Name : 207".
                sb.Append($"ColumnInfo Left {infoCol.Key} : {infoCol.Value.Left}" + Environment.NewLine);
                sb.Append($"ColumnInfo Width {infoCol.Key} : {infoCol.Value.Width}" + Environment.NewLine);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Draws the overlay line.
        /// </summary>
        /// <param name="grfx">The graphics object used to draw.</param>
        /// <param name="logicalLineNo">The logical line number of the comment.</param>
        /// <param name="yPos">Absolut y position to draw the comment.</param>
        /// <param name="visibleLineNumber">Visible line number position to draw the comment.</param>
        /// <param name="commentNode">The comment line model.</param>
        private void DrawLineContent(Graphics grfx, int logicalLineNo, int yPos, int visibleLineNumber, ITEAbsolutInfoNode commentNode)
        {
            // Without a font nothing is drawn for the line, including the cursor highlight.
            if (Font == null)
            {
                return;
            }

            // Same vertical centering as the background rectangles: half the gap below yPos.
            int top = yPos + (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;

            // Draw activeCursorLine graphic
            DrawActiveCursorLine(grfx, logicalLineNo, top);

            // comment can be null for non existing comment nodes
            if (commentNode == null)
            {
                return;
            }

            // Only entries that span more than one detail node get an icon in the Indicator
            // column.
            if (DetailsOverlayLinesCount(visibleLineNumber) > 1)
            {
                // Converts the logical line back to its visible line to find the first visible
                // node on that line.
                int visibleLineNo = TreeObject.GetVisibleLineNo(logicalLineNo);
                var extNode = TreeObject.FirstVisibleNodeOfLine(visibleLineNo);

                if (extNode != null)
                {
                    Rectangle indicatorRectangle = new Rectangle(m_InfoOverlayColumns["Indicator"].Left, top, m_InfoOverlayColumns["Indicator"].Width, m_InfoOverlayColumns["Indicator"].Height);

                    // HasGap picks the down icon, and the caret's line also gets a blue frame.
                    // Without a gap the right icon is drawn and there is no frame.
                    if (extNode.HasGap)
                    {
                        Icon iconDown = OverlayIcon(OverlayIcons.IconDown);
                        Renderer.DrawIcon(grfx, iconDown, indicatorRectangle);

                        if (TreeObject.GetLogicalLineNo(TextViewCtrl.CaretHandler.CaretPositionRC.Y) == logicalLineNo)
                        {
                            Renderer.DrawRectangle(grfx, Color.Blue, indicatorRectangle);
                        }
                    }
                    else
                    {
                        Icon iconRight = OverlayIcon(OverlayIcons.IconRight);
                        Renderer.DrawIcon(grfx, iconRight, indicatorRectangle);
                    }
                }
            }

            // A node without an Ident draws neither a force icon nor any text. DrawContent needs
            // Ident to be non-null.
            if (commentNode.Ident != null)
            {
                Font commentFont = Font;
                // The node under the caret is drawn in bold. The bold font is a new object, so it
                // is disposed after drawing, while the shared Font is never disposed here.
                if (commentNode == TextViewCtrl.CaretHandler.CaretRangeNode.Node)
                {
                    commentFont = new Font(Font, FontStyle.Bold);
                }

                Color commentColor = m_InfoActiveForeColor;

                DrawContent(grfx, commentFont, commentColor, yPos, commentNode);

                if (commentFont != Font)
                {
                    commentFont.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the line content details.
        /// </summary>
        /// <param name="grfx">The graphics object used to draw.</param>
        /// <param name="visibleLineNo">The visible line number.</param>
        /// <param name="yPos">Absolut y position to draw the comment.</param>
        private void DrawLineContentDetails(Graphics grfx, int visibleLineNo, int yPos)
        {
            // needed to draw more then the first comment lines if present
            int start = 0;

            // needed to find the logical lines above
            while (TreeObject.GetLogicalLineNo(visibleLineNo) == -1 && visibleLineNo > -1)
            {
                // Each step up counts one detail row. A detail row two rows below its text line
                // gives start 2 and draws nodes[2], the third node; node 0 is drawn by
                // DrawLineContent on the text line itself.
                visibleLineNo--;
                start++;
            }

            // The walk went above the first line without finding a text line, so there is nothing
            // to draw.
            if (visibleLineNo <= -1)
            {
                return;
            }

            var nodes = IECPLTextViewCtrl.GetCommentDetailNodes(visibleLineNo);

            // The entry has fewer nodes than this row's offset, so the row stays empty.
            if (nodes.Count <= start)
            {
                return;
            }

            // Uses the owning text line's logical number, so detail rows of the caret's line are
            // highlighted along with that line.
            int logicalLineNo = TreeObject.GetLogicalLineNo(visibleLineNo);
            int top = yPos + (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;

            // Draw activeCursorLine graphic
            DrawActiveCursorLine(grfx, logicalLineNo, top);

            // Picks the node for this row, then draws it in bold when the caret is on it, the same
            // way DrawLineContent does.
            var commentNode = nodes[start];
            if (commentNode.Ident != null)
            {
                Font commentFont = Font;
                if (commentNode == TextViewCtrl.CaretHandler.CaretRangeNode.Node)
                {
                    commentFont = new Font(Font, FontStyle.Bold);
                }

                Color commentColor = m_InfoActiveForeColor;

                DrawContent(grfx, commentFont, commentColor, yPos, commentNode);

                if (commentFont != Font)
                {
                    commentFont.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the content of the comment or variable node
        /// </summary>
        /// <param name="grfx">The graphics object used to draw.</param>
        /// <param name="font">The font to print the comment.</param>
        /// <param name="color">The color of the font.</param>
        /// <param name="yPos">Absolut y position to draw the comment.</param>
        /// <param name="commentNode">The comment line model to draw.</param>
        private void DrawContent(Graphics grfx, Font font, Color color, int yPos, ITEAbsolutInfoNode commentNode)
        {
            // Despite its name, iconWidth is the line gap. It centers the force icon vertically
            // and insets the text horizontally.
            int iconWidth = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
            int top = yPos + iconWidth / 2;

            // force
            var storage = commentNode.Ident as ISimaticStorage;
            if (storage != null)
            {
                // The icon comes from the storage's mark flag. OverlayIcons.None leaves the Force
                // cell empty.
                OverlayIcons markIcon = ForceIconTypeEvaluator.GetForceIconType(((IDebugMark)storage).MarkFlag, storage);

                if (markIcon != OverlayIcons.None)
                {
                    var icon = OverlayIcon(markIcon);
                    int startx = m_InfoOverlayColumns["Force"].Left;

                    Renderer.DrawIcon(grfx, icon, new Rectangle(startx, top, m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));
                }
            }

            // Draw Name
            string name = commentNode.Ident.Display();
            // The comment text is fetched from the IEC text view control for this Ident, while the
            // name comes from the Ident's Display.
            string comment = IECPLTextViewCtrl.GetComment(commentNode.Ident);

            // The text is inset by one gap on the left and narrowed by two gaps. DT_END_ELLIPSIS
            // shortens text that does not fit with an ellipsis, and DT_NOPREFIX draws '&' as a
            // literal character.
            Renderer.TextOut(
               grfx,
               name,
               font,
               new Rectangle(m_InfoOverlayColumns["Name"].Left + iconWidth, yPos, m_InfoOverlayColumns["Name"].Width - (iconWidth * 2), TextViewCtrl.LineHeightPX),
               color,
               (Gdi32.DrawTextFormatFlags.DT_NOPREFIX | Gdi32.DrawTextFormatFlags.DT_END_ELLIPSIS));

            // Draw Comments
            Renderer.TextOut(
               grfx,
               comment,
               font,
               new Rectangle(m_InfoOverlayColumns["Comment"].Left + iconWidth, yPos, m_InfoOverlayColumns["Comment"].Width - (iconWidth * 2), TextViewCtrl.LineHeightPX),
               color,
               (Gdi32.DrawTextFormatFlags.DT_NOPREFIX | Gdi32.DrawTextFormatFlags.DT_END_ELLIPSIS));
        }

        /// <summary>
        /// Draws the active cursor line.
        /// </summary>
        /// <param name="grfx">The graphics object used to draw.</param>
        /// <param name="logicalLineNo">The logical line number of the comment.</param>
        /// <param name="yPos">Absolut y position to draw the comment.</param>
        private void DrawActiveCursorLine(Graphics grfx, int logicalLineNo, int yPos)
        {
            // Only rows whose logical line matches the caret's logical line are highlighted.
            if (TreeObject.GetLogicalLineNo(TextViewCtrl.CaretHandler.CaretPositionRC.Y) != logicalLineNo)
            {
                return;
            }

            // Without an active cursor line setting, the fill uses the Force back color, which is
            // the normal details color. The Indicator column is never filled here.
            Color activeColor = m_InfoOverlayColumns["Force"].BackColor;
            if (TextViewCtrl.HasActiveCursorLine)
            {
                activeColor = TextViewCtrl.ActiveCursorLineColor;
            }

            Renderer.FillRectangle(grfx, activeColor, new Rectangle(m_InfoOverlayColumns["Force"].Left, yPos, m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));
            Renderer.FillRectangle(grfx, activeColor, new Rectangle(m_InfoOverlayColumns["Name"].Left, yPos, m_InfoOverlayColumns["Name"].Width, m_InfoOverlayColumns["Name"].Height));
            Renderer.FillRectangle(grfx, activeColor, new Rectangle(m_InfoOverlayColumns["Comment"].Left, yPos, m_InfoOverlayColumns["Comment"].Width, m_InfoOverlayColumns["Comment"].Height));
        }
    }
}
