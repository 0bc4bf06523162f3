/*
 * Draws a side panel next to the text editor with one row per visible editor line, made of an
 * indicator icon, a force icon, a name, an absolute value string and, when comment mode is not
 * None, a comment. CalculateColumns turns the overlay width and the two splitters into column
 * positions, and UpdateColumns copies the widths back to IECPLTextViewCtrl so that InitWidthPX can
 * rebuild the same layout later. On each paint, Draw empties the per-column rectangle lists that
 * FillBackgroundRectangles appends to. DrawOverlay then fills those rectangles and draws each row.
 * A row is either an editor line or a detail row with logical line number -1, which shows one more
 * symbol of the editor line above it. Toggling comment mode grows or shrinks the panel by the
 * comment column through CommentModeRefresh.
 */
using System.Collections.Generic;
using System.Drawing;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.PrintLogic;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.CommonServices.TextEditor.Model;
using System.Text;
using Siemens.Automation.UI.Win32;
using Siemens.Welrator.PlcLanguages.Symbols.Internal;
using DrawTextFormatFlags = Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
    internal class AbsolutInfoOverlay : InfoOverlayBase
    {
        /// <summary>
        /// Map ColumnName -> ColumnInfo
        /// </summary>
        private readonly Dictionary<string, InfoOverlayColumn> m_InfoOverlayColumns = new Dictionary<string, InfoOverlayColumn>();
        /// <summary>
        /// Text color for every name, value and comment string, set in InitDrawSettings.
        /// </summary>
        private Color m_InfoActiveForeColor;
        /// <summary>
        /// Set while CalculateColumns runs, so that a nested call returns at once instead of
        /// recomputing a half-built layout.
        /// </summary>
        private bool m_CalculateColumnsIsRunning;
        /// <summary>
        /// Adds the five columns under the string keys that every other method looks up. Only
        /// Indicator gets the separate indicator back color; the rest share the details back color.
        /// </summary>
        public AbsolutInfoOverlay(PLITextView textEditor) : base(textEditor)
        {
            var indicatorBackColor = textEditor.DrawSettings.DetailsOverlayIndicatorBackColor;
            var backColor = textEditor.DrawSettings.DetailsOverlayBackColor;

            m_InfoOverlayColumns.Add("Indicator", new InfoOverlayColumn { BackColor = indicatorBackColor });
            m_InfoOverlayColumns.Add("Force", new InfoOverlayColumn { BackColor = backColor });
            m_InfoOverlayColumns.Add("Name", new InfoOverlayColumn { BackColor = backColor });
            m_InfoOverlayColumns.Add("Value", new InfoOverlayColumn { BackColor = backColor });
            m_InfoOverlayColumns.Add("Comment", new InfoOverlayColumn { BackColor = backColor });
        }

        /// <summary>
        /// Adds up the full panel width from the stored column widths: two line-height icon columns
        /// with their gaps, the name, a gap, the value, an optional gap and comment, then the
        /// padding. Example: line height 16, total 20 (gap 4), name 100, value 80, comment 120 and
        /// padding 5+5 give 40+100+4+80, then +124, then +10 = 358.
        /// </summary>
        protected override int InitWidthPX
        {
            get
            {
                var columnSpacingPX = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
                int lineHeightPX = TextViewCtrl.LineHeightPX;
                var minWidthPX = ( 2 * lineHeightPX ) + ( 2 * columnSpacingPX );
                var maxWidthPX = minWidthPX + IECPLTextViewCtrl.ColumnNameWidth + columnSpacingPX + IECPLTextViewCtrl.ColumnAbsValueWidth;
                if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                {
                    maxWidthPX += columnSpacingPX + IECPLTextViewCtrl.ColumnCommentWidth;
                }
                maxWidthPX += PaddingLeftPX;
                maxWidthPX += PaddingRightPX;
                return maxWidthPX;
            }
        }

        /// <summary>
        /// With comments shown, the right border cannot move left of splitter 1 plus
        /// ColumnMinSizePX, so the comment column keeps at least its minimum width.
        /// </summary>
        public override int MinRightBorder
        {
            get
            {
                var minWidth = base.MinRightBorder;
                if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                    minWidth = GetSplitterPX(1) + ColumnMinSizePX;
                return minWidth;
            }
        }

        /// <summary>
        /// With comments shown, splitter 1 is placed ColumnAbsValueWidth + 2 pixels to the right of
        /// the given offset, and the base call then receives that shifted offset instead of the
        /// original one.
        /// </summary>
        public override void InitSplitters(int offset)
        {
            if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
            {
                offset = offset + 2 + IECPLTextViewCtrl.ColumnAbsValueWidth;
                SetSplitterPX(1, offset);
            }
            base.InitSplitters(offset);
        }

        /// <summary>
        /// Lays the columns out from left to right in content coordinates, with padding excluded.
        /// Name and Value follow the splitters when these are set and use fixed shares otherwise.
        /// Comment takes whatever width is left. The final splitter positions are then written back
        /// from the result, so the splitters and the columns agree.
        /// </summary>
        protected override void CalculateColumns()
        {
            if (m_CalculateColumnsIsRunning || SuppressCalcColumns)
            {
                return;
            }
            m_CalculateColumnsIsRunning = true;

            var columnSpacingPX = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
            int width = WidthPX - PaddingLeftPX - PaddingRightPX; //WidthPX include padding
            // Counts the text columns (name, value, optional comment). The count is used both for
            // the gaps subtracted below and for the share fractions.
            var columnCount = 2;
            if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
            {
                columnCount++;
            }
            // Width left for the text columns after the two icon columns and the gaps. Example:
            // width 348, line height 16, gap 4 and count 3 give 348 - 32 - 12 = 304.
            var columnWidth = width - (TextViewCtrl.LineHeightPX * 2) - (columnSpacingPX * columnCount);

            var left = 0;
            var height = 0;
            var rightWidth = TextViewCtrl.LineHeightPX;

            m_InfoOverlayColumns["Indicator"].Left = left;
            m_InfoOverlayColumns["Indicator"].Height = TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Indicator"].Width = rightWidth;
            left += rightWidth + columnSpacingPX;
            rightWidth = TextViewCtrl.LineHeightPX;


            m_InfoOverlayColumns["Force"].Left = left;
            m_InfoOverlayColumns["Force"].Height = TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Force"].Width = rightWidth;
            left += rightWidth + columnSpacingPX;
            // Name ends one gap before splitter 0 when that splitter is set. Otherwise it takes
            // 3/(1+2n) of columnWidth. Example: 304 * 3 / 7 = 130 with integer division, starting
            // at left 40 (0+16+4+16+4).
            rightWidth = GetSplitterPX(0) > 0 ? GetSplitterPX(0) - left - columnSpacingPX : ((int)(columnWidth * 3 / (1 + (columnCount * 2))));


            m_InfoOverlayColumns["Name"].Left = left;
            m_InfoOverlayColumns["Name"].Height = TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Name"].Width = rightWidth;
            left += rightWidth + columnSpacingPX;

            if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
            {
                // Value ends one gap before splitter 1 when it is set, otherwise it gets half of
                // the rest. Example: left 174 (40+130+4) and width 348 give (348-174)/2 = 87.
                rightWidth = GetSplitterPX(1) > 0 ? GetSplitterPX(1) - left - columnSpacingPX : ((int)((width - left) / (columnCount - 1)));
            }
            else
            {
                // Without comments, Value stretches to the right edge.
                rightWidth = width - left;
            }


            m_InfoOverlayColumns["Value"].Left = left;
            m_InfoOverlayColumns["Value"].Height = TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Value"].Width = rightWidth;
            if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
            {
                left += rightWidth + columnSpacingPX;
                rightWidth = width - left;

                m_InfoOverlayColumns["Comment"].Left = left;
                m_InfoOverlayColumns["Comment"].Height = TextViewCtrl.LineHeightPX;
                m_InfoOverlayColumns["Comment"].Width = rightWidth;
                // Splitter 1 may not move closer to Value's left edge than one gap plus the
                // minimum column size. It is then placed at Value's right edge plus one gap, which
                // is Comment's left edge (174+87+4 = 265 in the example).
                SetMinSplitterPX(1, m_InfoOverlayColumns["Value"].Left + columnSpacingPX + ColumnMinSizePX);
                SetSplitterPX(1, m_InfoOverlayColumns["Value"].Width + m_InfoOverlayColumns["Value"].Left + columnSpacingPX);
            } else
            {
                // Zero size here makes UpdateColumns keep the stored comment width and makes
                // DrawActiveCursorLine paint nothing in this column.
                m_InfoOverlayColumns["Comment"].Left = 0;
                m_InfoOverlayColumns["Comment"].Height = 0;
                m_InfoOverlayColumns["Comment"].Width = 0;
            }
            // Same rule for splitter 0: a minimum from Name's left edge, and a position at Value's
            // left edge.
            SetMinSplitterPX(0, m_InfoOverlayColumns["Name"].Left + ColumnMinSizePX + columnSpacingPX);
            SetSplitterPX(0, m_InfoOverlayColumns["Name"].Width + m_InfoOverlayColumns["Name"].Left + columnSpacingPX);

            // End
            m_CalculateColumnsIsRunning = false;
        }

        /// <summary>
        /// Stores the current widths on the view control. A width of 0, as for a hidden comment
        /// column, leaves the stored value alone, so turning comments back on restores the earlier
        /// width.
        /// </summary>
        protected override void UpdateColumns()
        {
            IECPLTextViewCtrl.ColumnNameWidth = m_InfoOverlayColumns["Name"].Width != 0 ? m_InfoOverlayColumns["Name"].Width : IECPLTextViewCtrl.ColumnNameWidth;
            IECPLTextViewCtrl.ColumnAbsValueWidth = m_InfoOverlayColumns["Value"].Width != 0 ? m_InfoOverlayColumns["Value"].Width : IECPLTextViewCtrl.ColumnAbsValueWidth;
            IECPLTextViewCtrl.ColumnCommentWidth = m_InfoOverlayColumns["Comment"].Width != 0 ? m_InfoOverlayColumns["Comment"].Width : IECPLTextViewCtrl.ColumnCommentWidth;
            base.UpdateColumns();
        }

        protected override void CreateDetailsOverlay()
        {
            DetailsOverlay = new AbsolutInfoDetailsOverlay(TextViewCtrl, this);
            DetailsOverlay.Init(2);
        }

        /// <summary>
        /// Number of detail nodes for the visible line, or 0 when there is no IECPLTextViewCtrl.
        /// </summary>
        protected override int DetailsOverlayLinesCount(int visibleLineNumber)
        {
            if (IECPLTextViewCtrl == null)
            {
                return 0;
            }

            var nodes = IECPLTextViewCtrl.GetSymAbsDetailNodes(visibleLineNumber);
            return nodes.Count;
        }

        protected override int DetailsOverlayLinesCountAll(int lineNo)
        {
            return DetailsOverlayLinesCount(lineNo);
        }

        /// <summary>
        /// The rectangle lists only grow through FillBackgroundRectangles, so they are cleared
        /// before every paint to stop rows from an earlier paint being filled again.
        /// </summary>
        public override void Draw(Graphics grfx)
        {
            m_InfoOverlayColumns["Indicator"].ColumnRectangles.Clear();
            m_InfoOverlayColumns["Force"].ColumnRectangles.Clear();
            m_InfoOverlayColumns["Name"].ColumnRectangles.Clear();
            m_InfoOverlayColumns["Value"].ColumnRectangles.Clear();
            m_InfoOverlayColumns["Comment"].ColumnRectangles.Clear();
            base.Draw(grfx);
        }

        /// <summary>
        /// All backgrounds are filled before any row is drawn, so the highlight and text land on
        /// top of them. dict is keyed by visible line number and gives the node for editor lines.
        /// </summary>
        protected override void DrawOverlay(Graphics grfx, int linesToDraw, int visibleLineNumber, Point absolutePos)
        {
            Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Indicator"].BackColor, m_InfoOverlayColumns["Indicator"].ColumnRectangles);
            Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Force"].BackColor, m_InfoOverlayColumns["Force"].ColumnRectangles);
            Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Name"].BackColor, m_InfoOverlayColumns["Name"].ColumnRectangles);
            Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Value"].BackColor, m_InfoOverlayColumns["Value"].ColumnRectangles);
            Renderer.FillRectangles(grfx, m_InfoOverlayColumns["Comment"].BackColor, m_InfoOverlayColumns["Comment"].ColumnRectangles);
            var dict = IECPLTextViewCtrl.GetSymAbsNodes();

            for (var i = 0; i < linesToDraw; ++i)
            {
                // Values above -1 are editor lines and -1 marks a detail row. Any other value
                // draws nothing, but y and the line number still advance, so the following rows
                // keep their places.
                int logicalLineNo = TreeObject.GetLogicalLineNo(visibleLineNumber);
                if (logicalLineNo > -1)
                    DrawLineContent(grfx, logicalLineNo, absolutePos.Y, visibleLineNumber, dict.ContainsKey(visibleLineNumber)? dict[visibleLineNumber] : null);
                else if (logicalLineNo == -1)
                    DrawLineContentDetails(grfx, visibleLineNumber, absolutePos.Y);

                absolutePos.Y += TextViewCtrl.LineHeightTotalPX;
                visibleLineNumber++;
            }
        }

        /// <summary>
        /// Falls back to black text when the draw settings are not IECPLTextEditorDrawSettings.
        /// </summary>
        public override void InitDrawSettings()
        {
            base.InitDrawSettings();

            var drawConfig = TextViewCtrl.DrawSettings as IECPLTextEditorDrawSettings;
            m_InfoActiveForeColor = drawConfig?.InfoActiveForeColor ?? Color.FromArgb(0,0,0);
        }

        /// <summary>
        /// Moves each row down by half the gap between line height and total line height, so a
        /// LineHeightPX-tall box sits centered in its row (20-16 = 4 gives +2). Comment rectangles
        /// are collected only while comments are shown.
        /// </summary>
        protected override void FillBackgroundRectangles(int top)
        {
            top += (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;

            m_InfoOverlayColumns["Indicator"].ColumnRectangles.Add(
                new Rectangle(m_InfoOverlayColumns["Indicator"].Left,
                              top,
                              m_InfoOverlayColumns["Indicator"].Width,
                              m_InfoOverlayColumns["Indicator"].Height));
            m_InfoOverlayColumns["Force"].ColumnRectangles.Add(
                new Rectangle(m_InfoOverlayColumns["Force"].Left,
                              top,
                              m_InfoOverlayColumns["Force"].Width,
                              m_InfoOverlayColumns["Force"].Height));
            m_InfoOverlayColumns["Name"].ColumnRectangles.Add(
                new Rectangle(m_InfoOverlayColumns["Name"].Left,
                              top,
                              m_InfoOverlayColumns["Name"].Width,
                              m_InfoOverlayColumns["Name"].Height));
            m_InfoOverlayColumns["Value"].ColumnRectangles.Add(
                new Rectangle(m_InfoOverlayColumns["Value"].Left,
                              top,
                              m_InfoOverlayColumns["Value"].Width,
                              m_InfoOverlayColumns["Value"].Height));
            if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
            {
                m_InfoOverlayColumns["Comment"].ColumnRectangles.Add(
                    new Rectangle(m_InfoOverlayColumns["Comment"].Left,
                                  top,
                                  m_InfoOverlayColumns["Comment"].Width,
                                  m_InfoOverlayColumns["Comment"].Height));
            }
        }

        /// <summary>
        /// After resizing for the new mode, repaints a band that spans the overlay's vertical
        /// extent. It starts at the first visible text column (column times character width) and
        /// covers the left border plus the visible text width.
        /// </summary>
        protected override void HandleCommentModeChanged(object sender, System.EventArgs e)
        {
            CommentModeRefresh();
            var rectToAffect = Rectangle.Empty;
            rectToAffect.X = (TextViewCtrl.VisibleLocationRC.X * TextViewCtrl.CharSizePX.Width);
            rectToAffect.Y = TopPX;
            rectToAffect.Width = TextViewCtrl.OverlayManager.BorderLeftPX + (TextViewCtrl.VisibleSizeRC.Width * TextViewCtrl.CharSizePX.Width);
            rectToAffect.Height = HeightPX;
            TextViewCtrl.Invalidate(rectToAffect);
        }

        /// <summary>
        /// Builds a text dump with two lines for each column: its Left value and its Width value.
        /// </summary>
        internal override string GetInfoColumnInformation()
        {
            if (m_InfoOverlayColumns.Count == 0)
                return base.GetInfoColumnInformation();

            var colInfo = new StringBuilder();
            foreach (var col in m_InfoOverlayColumns)
            {
                colInfo.Append($"ColumnInfo Left {col.Key} : {col.Value.Left}" + System.Environment.NewLine);
                colInfo.Append($"ColumnInfo Width {col.Key} : {col.Value.Width}" + System.Environment.NewLine);
            }
            return colInfo.ToString();
        }

        /// <summary>
        /// Adds the comment column to the overlay size when comments are turned on, and takes it
        /// out again when they are turned off. CommentColumnWidths remembers the width, minimum and
        /// maximum that were added, so that turning comments off subtracts the same amounts.
        /// </summary>
        private void CommentModeRefresh()
        {
            var columnWidth = CommentColumnWidths;
            var columnSpacingPX = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;

            if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
            {
                // Grows the panel only while the comment column still has zero width, so repeated
                // mode changes do not add the width twice.
                if (m_InfoOverlayColumns["Comment"].Width == 0)
                {
                    //init
                    if (columnWidth.Width == 0)
                    {
                        //column count splitter , name, value
                        int columnCount = 2;
                        // Counts the column gaps used in the share formula: name and value, one
                        // more in absolute info mode, and the comment.
                        if (IECPLTextViewCtrl.AbsolutInfoMode)
                        {
                            columnCount++;
                        }
                        // Always true inside this branch, so the comment is always counted here.
                        if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                        {
                            columnCount++;
                        }
                        columnWidth.Width = IECPLTextViewCtrl.ColumnCommentWidth;
                        // The comment's share of the maximum width is 2/(1+2n) of what remains
                        // after padding, one line height and n gaps. Example: max 500, padding 10,
                        // line height 16, n 4, gap 4 give (500-10-16-16)*2/9 = 101.
                        columnWidth.MaxWidth = (int)(((MaxWidthPX - PaddingLeftPX - PaddingRightPX - TextViewCtrl.LineHeightPX) - (columnCount * columnSpacingPX)) * 2 / (1 + (columnCount * 2)));
                        columnWidth.MinWidth = (int)(((MinWidthPX - PaddingLeftPX - PaddingRightPX - TextViewCtrl.LineHeightPX) - (columnCount * columnSpacingPX)) * 2 / (1 + (columnCount * 2)));
                    }

                    // Resize the width with the Commentwidth if we initialize the Comment
                    WidthPX = WidthPX + (columnWidth.Width + columnSpacingPX);
                    MaxWidthPX += columnWidth.MaxWidth;
                    MinWidthPX += columnWidth.MinWidth;
                    // After the resize, splitter 1 is placed again relative to the current
                    // position of splitter 0.
                    TextViewCtrl.HandleResizeMode(true);
                    InitSplitters(GetSplitterPX(0));
                }
            }
            else
            {
                // Uses the comment width shown on screen rather than the stored one, so the panel
                // shrinks by exactly what the column occupies.
                columnWidth.Width = m_InfoOverlayColumns["Comment"].Width;

                // Resize the width without the Commentwidth
                WidthPX = WidthPX - (columnWidth.Width + columnSpacingPX);
                MinWidthPX = MinWidthPX - columnWidth.MinWidth;
                MaxWidthPX = MaxWidthPX - columnWidth.MaxWidth;
                ResetSplitter(1);
                TextViewCtrl.HandleResizeMode(true);
                m_InfoOverlayColumns["Comment"].Width = 0;
            }
            // Writes the updated widths back for the next toggle.
            CommentColumnWidths = columnWidth;
        }

        /// <summary>
        /// Paints the caret-line highlight first, then the indicator, and then the node's contents.
        /// A line with no node still gets the highlight.
        /// </summary>
        private void DrawLineContent(Graphics grfx, int logicalLineNo, int yPos, int visibleLineNumber, ITEAbsolutInfoNode drawNode)
        {
            // Without a font nothing is drawn, not even the highlight.
            if (Font == null)
            {
                return;
            }

            var yPosCenter = yPos + (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;
            DrawActiveCursorLine(grfx, logicalLineNo, yPosCenter);

            if (drawNode == null)
            {
                return;
            }

            var allNodes = IECPLTextViewCtrl.GetSymAbsDetailNodes(visibleLineNumber);
            int nrNodes = allNodes.Count;
            // The indicator appears only when the line has more than one detail node. It is a down
            // icon, framed in blue on the caret line, when the first visible node has a gap, and a
            // right icon otherwise.
            if (nrNodes > 1)
            {
                var visibleLineNo = TreeObject.GetVisibleLineNo(logicalLineNo);
                var firstNode = TreeObject.FirstVisibleNodeOfLine(visibleLineNo);
                if (firstNode != null)
                {
                    var indicatorRect = new Rectangle(m_InfoOverlayColumns["Indicator"].Left, yPosCenter,
                        m_InfoOverlayColumns["Indicator"].Width, m_InfoOverlayColumns["Indicator"].Height);

                    if (firstNode.HasGap)
                    {
                        var downIndicatorIcon = OverlayIcon(OverlayIcons.IconDown);
                        Renderer.DrawIcon(grfx, downIndicatorIcon, indicatorRect);
                        if (TreeObject.GetLogicalLineNo(TextViewCtrl.CaretHandler.CaretPositionRC.Y) == logicalLineNo)
                        {
                            Renderer.DrawRectangle(grfx, Color.Blue, indicatorRect);
                        }
                    } else
                    {
                        var rightIndicatorIcon = OverlayIcon(OverlayIcons.IconRight);
                        Renderer.DrawIcon(grfx, rightIndicatorIcon, indicatorRect);
                    }
                }
            }

            if (drawNode.Ident != null)
            {
                Font contentFont = Font;
                // The node under the caret is drawn in bold. That font is created here and
                // disposed after use, while the shared Font is never disposed.
                if (drawNode == TextViewCtrl.CaretHandler.CaretRangeNode.Node)
                {
                    contentFont = new Font(Font, FontStyle.Bold);
                }
                Color textColor = m_InfoActiveForeColor;
                DrawContent(grfx, contentFont, textColor, yPos, drawNode);
                if (contentFont != Font)
                {
                    contentFont.Dispose();
                }
            }
        }

        private void DrawLineContentDetails(Graphics grfx, int visibleLineNo, int yPos)
        {
            var lineGap = 0;
            while ((TreeObject.GetLogicalLineNo(visibleLineNo) == -1) && (visibleLineNo > -1))
            {
                visibleLineNo -- ;
                lineGap ++ ;
            }
            // Reaching -1 means no owning editor line was found above.
            if (visibleLineNo <= -1)
                return;
            var visibleSymbols = IECPLTextViewCtrl.GetSymAbsDetailNodes(visibleLineNo);
            // Skips rows beyond the owner's node list instead of indexing past its end.
            if (visibleSymbols.Count <= lineGap)
                return;

            var logicalLineNo = TreeObject.GetLogicalLineNo(visibleLineNo);
            var yPosCenter = yPos + (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;
            DrawActiveCursorLine(grfx, logicalLineNo, yPosCenter);

            var drawNode = visibleSymbols[lineGap];

            if (drawNode.Ident != null)
            {
                Font contentFont = Font;
                if (drawNode == TextViewCtrl.CaretHandler.CaretRangeNode.Node)
                {
                    contentFont = new Font(Font, FontStyle.Bold);
                }
                Color textColor = m_InfoActiveForeColor;
                DrawContent(grfx, contentFont, textColor, yPos, drawNode);
                if (contentFont != Font)
                {
                    contentFont.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws one row's force icon, name, value and optional comment. Icons use the centered y
        /// position, while text uses the row's top y with a LineHeightPX-tall box. Each text box is
        /// inset by one gap on both sides and cut off with an ellipsis, and DT_NOPREFIX keeps
        /// '&amp;' as a literal character.
        /// </summary>
        private void DrawContent(Graphics grfx, Font font, Color color, int yPos, ITEAbsolutInfoNode drawNode)
        {
            var columnSpacingPX = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
            var yPosCenter = yPos + (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;
            if (drawNode.Ident is ISimaticStorage simaticStorage)
            {
                var forceType = ForceIconTypeEvaluator.GetForceIconType(simaticStorage.MarkFlag, simaticStorage);
                if (forceType != OverlayIcons.IconNone)
                {
                    var forceIcon = OverlayIcon(forceType);
                    Renderer.DrawIcon(grfx, forceIcon, new Rectangle(m_InfoOverlayColumns["Force"].Left, yPosCenter,
                        m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));
                }
            }

            var nameStr = IECPLTextViewCtrl.GetDisplayName(drawNode.Ident);
            // Identifiers that are not IOperand show an empty value.
            var valueStr = drawNode.Ident is IOperand operand ? operand.AbsDispString : string.Empty;
            Renderer.TextOut(grfx, nameStr, font, new Rectangle(m_InfoOverlayColumns["Name"].Left + columnSpacingPX, yPos,
                    m_InfoOverlayColumns["Name"].Width - (columnSpacingPX * 2), TextViewCtrl.LineHeightPX),
                color, DrawTextFormatFlags.DT_NOPREFIX | (DrawTextFormatFlags.DT_LEFT |
                    DrawTextFormatFlags.DT_END_ELLIPSIS));
            Renderer.TextOut(grfx, valueStr, font, new Rectangle(m_InfoOverlayColumns["Value"].Left + columnSpacingPX, yPos,
                    m_InfoOverlayColumns["Value"].Width - (columnSpacingPX * 2), TextViewCtrl.LineHeightPX),
                color, DrawTextFormatFlags.DT_NOPREFIX | (DrawTextFormatFlags.DT_CENTER |
                    DrawTextFormatFlags.DT_END_ELLIPSIS));

            if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
            {
                var commentStr = IECPLTextViewCtrl.GetComment(drawNode.Ident);
                Renderer.TextOut(grfx, commentStr, font, new Rectangle(m_InfoOverlayColumns["Comment"].Left + columnSpacingPX, yPos,
                        m_InfoOverlayColumns["Comment"].Width - (columnSpacingPX * 2), TextViewCtrl.LineHeightPX),
                    color, DrawTextFormatFlags.DT_NOPREFIX | (DrawTextFormatFlags.DT_LEFT |
                        DrawTextFormatFlags.DT_END_ELLIPSIS));
            }
        }

        /// <summary>
        /// Repaints every text column of the caret's line, using the active cursor line color when
        /// that is enabled and the Force back color otherwise. The Indicator column is left out, so
        /// it keeps its own color.
        /// </summary>
        private void DrawActiveCursorLine(Graphics grfx, int logicalLineNo, int yPos)
        {
            if (TreeObject.GetLogicalLineNo(TextViewCtrl.CaretHandler.CaretPositionRC.Y) != logicalLineNo)
            {
                return;
            }

            var activeLineForeColor = m_InfoOverlayColumns["Force"].BackColor;
            if (TextViewCtrl.HasActiveCursorLine)
            {
                activeLineForeColor = TextViewCtrl.ActiveCursorLineColor;
            }

            Renderer.FillRectangle(grfx, activeLineForeColor, new Rectangle(m_InfoOverlayColumns["Force"].Left, yPos,
                    m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));
            Renderer.FillRectangle(grfx, activeLineForeColor, new Rectangle(m_InfoOverlayColumns["Name"].Left, yPos,
                    m_InfoOverlayColumns["Name"].Width, m_InfoOverlayColumns["Name"].Height));
            Renderer.FillRectangle(grfx, activeLineForeColor, new Rectangle(m_InfoOverlayColumns["Value"].Left, yPos,
                    m_InfoOverlayColumns["Value"].Width, m_InfoOverlayColumns["Value"].Height));
            Renderer.FillRectangle(grfx, activeLineForeColor, new Rectangle(m_InfoOverlayColumns["Comment"].Left, yPos,
                    m_InfoOverlayColumns["Comment"].Width, m_InfoOverlayColumns["Comment"].Height));
        }
    }
}
