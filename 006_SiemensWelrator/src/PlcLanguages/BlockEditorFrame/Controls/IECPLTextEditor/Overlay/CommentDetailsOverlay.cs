/*
 * Draws a details panel for the caret's line, with one row for each comment detail node showing a
 * force icon, the identifier's name and its comment. Every Draw call recomputes the column
 * geometry from the panel width and splitter 0. It then collects one background rectangle per row
 * and column, fills all of them with a single color, and draws each row's content on top. Rows are
 * stacked from the panel's top at LineHeightTotalPX intervals and indexed by their position in the
 * node list, not by an editor line number.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Drawing;
using Siemens.Automation.UI.Win32;
using DrawTextFormatFlags = Siemens.Automation.UI.Win32.Gdi32.DrawTextFormatFlags;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
    internal class CommentDetailsOverlay : InfoDetailsOverlayBase
    {
        /// <summary>
        /// The tree that holds the view's lines, used to check whether the caret line has a visible
        /// node.
        /// </summary>
        private readonly IPLITree m_TreeObject;
        private readonly Dictionary<string, InfoOverlayColumn> m_InfoOverlayColumns = new Dictionary<string, InfoOverlayColumn>();
        private Color m_InfoActiveForeColor;

        /// <summary>
        /// Unlike the absolute info panel there is no indicator column. The owning CommentOverlay
        /// is stored in InfoOverlay.
        /// </summary>
        internal CommentDetailsOverlay(IPLITextView textViewCtrl, CommentOverlay commentOverlay) : base(textViewCtrl)
        {
            m_TreeObject = textViewCtrl.ViewLogic.PLTree;

            var backColor = textViewCtrl.DrawSettings.DetailsOverlayBackColor;

            m_InfoOverlayColumns.Add("Force", new InfoOverlayColumn { BackColor = backColor });
            m_InfoOverlayColumns.Add("Name", new InfoOverlayColumn { BackColor = backColor });
            m_InfoOverlayColumns.Add("Comment", new InfoOverlayColumn { BackColor = backColor });
            InfoOverlay = commentOverlay;
        }

        /// <summary>
        /// Falls back to black text when the draw settings are not IECPLTextEditorDrawSettings.
        /// </summary>
        public override void InitDrawSettings()
        {
            base.InitDrawSettings();

            var drawConfig = TextViewCtrl.DrawSettings as IECPLTextEditorDrawSettings;
            m_InfoActiveForeColor = drawConfig?.InfoActiveForeColor ?? Color.FromArgb(0, 0, 0);
        }

        /// <summary>
        /// The rectangle lists are cleared and the columns recomputed on every paint, so rows from
        /// an earlier paint are not filled again and the layout follows the current width.
        /// </summary>
        public override void Draw(Graphics grfx)
        {
            m_InfoOverlayColumns["Force"].ColumnRectangles.Clear();
            m_InfoOverlayColumns["Name"].ColumnRectangles.Clear();
            m_InfoOverlayColumns["Comment"].ColumnRectangles.Clear();
            CalculateColumnsWidth();

            // Nothing is drawn when the caret's line has no visible node.
            var firstNode = m_TreeObject.FirstVisibleNodeOfLine(TextViewCtrl.CaretPositionRC.Y);
            if (firstNode != null)
            {
                var allCommentNodes = IECPLTextViewCtrl.GetCommentDetailNodes(TextViewCtrl.CaretPositionRC.Y);
                for (var i = 0; i < allCommentNodes.Count; i++)
                {
                    FillBackgroundRectangles(i * TextViewCtrl.LineHeightTotalPX);
                }

                // Every row gets the same fill: the active cursor line color when that is enabled,
                // otherwise the Force back color, which all three columns share.
                Color lineHeightColor = m_InfoOverlayColumns["Force"].BackColor;
                if (TextViewCtrl.HasActiveCursorLine)
                {
                    lineHeightColor = TextViewCtrl.ActiveCursorLineColor;
                }
                Renderer.FillRectangles(grfx, lineHeightColor, m_InfoOverlayColumns["Force"].ColumnRectangles);
                Renderer.FillRectangles(grfx, lineHeightColor, m_InfoOverlayColumns["Name"].ColumnRectangles);
                Renderer.FillRectangles(grfx, lineHeightColor, m_InfoOverlayColumns["Comment"].ColumnRectangles);

                for (var i = 0; i < allCommentNodes.Count; ++i)
                {
                    DrawLineContent(grfx, i, allCommentNodes[i]);
                }
            }
        }

        /// <summary>
        /// lineNo is the row index inside the panel, so y is lineNo times the total line height.
        /// The name comes from Ident.Display(), and the node under the caret is drawn with a bold
        /// font that is disposed here.
        /// </summary>
        private void DrawLineContent(Graphics grfx, int lineNo, ITEAbsolutInfoNode commentNode)
        {
            if (Font == null || (commentNode == null))
            {
                return;
            }

            var yPos = lineNo * TextViewCtrl.LineHeightTotalPX;
            var yPosCenter = yPos + (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;
            if (commentNode.Ident == null)
            {
                return;
            }

            Font font = Font;
            if (commentNode == TextViewCtrl.CaretHandler.CaretRangeNode.Node)
            {
                font = new Font(Font, FontStyle.Bold);
            }
            Color color = m_InfoActiveForeColor;

            var nameStr = commentNode.Ident.Display();
            var commentStr = IECPLTextViewCtrl.GetComment(commentNode.Ident);

            //Force
            if (commentNode.Ident is ISimaticStorage simaticStorage)
            {
                var forceType = ForceIconTypeEvaluator.GetForceIconType(simaticStorage.MarkFlag, simaticStorage);
                if (forceType != OverlayIcons.IconNone)
                {
                    var forceIcon = OverlayIcon(forceType);
                    Renderer.DrawIcon(grfx, forceIcon, new Rectangle(m_InfoOverlayColumns["Force"].Left, yPosCenter,
                        m_InfoOverlayColumns["Force"].Width, m_InfoOverlayColumns["Force"].Height));
                }
            }

            var columnPadding = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
            //Name
            Renderer.TextOut(grfx, nameStr, font, new Rectangle(m_InfoOverlayColumns["Name"].Left + columnPadding, yPos,
                    m_InfoOverlayColumns["Name"].Width - (columnPadding * 2), TextViewCtrl.LineHeightTotalPX),
                color, DrawTextFormatFlags.DT_NOPREFIX | (DrawTextFormatFlags.DT_LEFT |
                    DrawTextFormatFlags.DT_END_ELLIPSIS));
            //Comment
            Renderer.TextOut(grfx, commentStr, font, new Rectangle(m_InfoOverlayColumns["Comment"].Left + columnPadding, yPos,
                    m_InfoOverlayColumns["Comment"].Width - (columnPadding * 2), TextViewCtrl.LineHeightPX),
                    color, DrawTextFormatFlags.DT_NOPREFIX | (DrawTextFormatFlags.DT_LEFT |
                    DrawTextFormatFlags.DT_END_ELLIPSIS));
            if (font != Font)
            {
                font.Dispose();
            }
        }

        /// <summary>
        /// Works like the absolute info layout, but with only two text columns. Force is one line
        /// height wide. Name ends one gap before splitter 0 when that splitter is set, and
        /// otherwise takes 3/5 of the text width. Comment takes the rest. Example: width 300, line
        /// height 16, gap 4 give 300-16-8 = 276 and a name width of 276*3/5 = 165 at left 20, so
        /// Comment starts at 189 and is 111 wide. No splitter positions are written back.
        /// </summary>
        protected void CalculateColumnsWidth()
        {
            var columnPadding = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
            //column count splitter , name, value
            int nrColumns = 2;
            int width = WidthPX - PaddingLeftPX - PaddingRightPX; //WidthPX include padding
            var columnWidth = width - TextViewCtrl.LineHeightPX - (columnPadding * nrColumns);

            var left = 0;
            var gapWidthColumn = TextViewCtrl.LineHeightPX;

            m_InfoOverlayColumns["Force"].Left = left;
            m_InfoOverlayColumns["Force"].Height = TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Force"].Width = gapWidthColumn;
            left += gapWidthColumn + columnPadding;
            gapWidthColumn = GetSplitterPX(0) > 0 ? GetSplitterPX(0) - left - columnPadding : ((int)(columnWidth*3/(1+(nrColumns*2))));

            m_InfoOverlayColumns["Name"].Left = left;
            m_InfoOverlayColumns["Name"].Height = TextViewCtrl.LineHeightPX;
            m_InfoOverlayColumns["Name"].Width = gapWidthColumn;
            if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.None)
            {
                left += gapWidthColumn + columnPadding;
                gapWidthColumn = width - left;

                m_InfoOverlayColumns["Comment"].Left = left;
                m_InfoOverlayColumns["Comment"].Height = TextViewCtrl.LineHeightPX;
                m_InfoOverlayColumns["Comment"].Width = gapWidthColumn;
            } else
            {
                // When comments are hidden, the Comment column gets zero size, so its rectangles
                // and text cover no area.
                m_InfoOverlayColumns["Comment"].Left = 0;
                m_InfoOverlayColumns["Comment"].Height = 0;
                m_InfoOverlayColumns["Comment"].Width = 0;
            }
        }

        /// <summary>
        /// Centers each row's boxes within the total line height by moving them down half the gap.
        /// A Comment rectangle is added even when the column has zero size.
        /// </summary>
        private void FillBackgroundRectangles(int top)
        {
            top += (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX) / 2;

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
            m_InfoOverlayColumns["Comment"].ColumnRectangles.Add(
                new Rectangle(m_InfoOverlayColumns["Comment"].Left,
                              top,
                              m_InfoOverlayColumns["Comment"].Width,
                              m_InfoOverlayColumns["Comment"].Height));
        }
    }
}
