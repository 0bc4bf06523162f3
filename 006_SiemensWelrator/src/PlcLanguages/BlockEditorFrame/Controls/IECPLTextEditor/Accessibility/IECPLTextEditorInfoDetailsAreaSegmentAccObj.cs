/*
 * Exposes one cell of an info-details row in the text editor to accessibility clients, for example
 * the name, value, absolute address or comment of one entry shown under a source line. The
 * constructor finds the overlay whose class name equals the enclosing area's type name. Bounds
 * then derives the cell's screen rectangle from that overlay's splitter positions and the editor's
 * line metrics. Value reads the matching text from the editor's absolute-info, debug or comment
 * detail lists. The owner passed in is the row object and its parent is the area object, so both
 * lookups walk Parent.Parent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Accessibility;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Automation.UI.Controls;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Text;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
    public class IECPLTextEditorInfoDetailsAreaSegmentAccObj : AbstractIECPLTextEditorInfoSegmentAccObj
    {
        /// <summary>
        /// Object kind handed to the description writer, the same for every segment.
        /// </summary>
        private const string c_InfoDetailsSegmentObject = "#AD.IEC:InfoDetailsSegmentObject";
        /// <summary>
        /// Name prefix; the trailing space separates it from the id, so id 3 gives the name
        /// "InfoDetailsSegment 3".
        /// </summary>
        private const string c_InfoDetailSegmentName = "InfoDetailsSegment ";
        private readonly AccessibleObject m_Owner;
        /// <summary>
        /// Index of this segment's entry within the detail list of its source line; Value reads
        /// that entry and returns an empty string when the list is shorter.
        /// </summary>
        private readonly int m_VisibleLineNumberOffset;
        /// <summary>
        /// Position among the owner's children; Navigate steps to id plus or minus one to reach
        /// sibling segments.
        /// </summary>
        private readonly int m_ID;
        /// <summary>
        /// Overlay that draws the area; it stays null when the owner's parent is not an area object
        /// or no overlay's class name matches, and Bounds then returns Rectangle.Empty.
        /// </summary>
        private readonly OverlayBase m_InfoDetailsOverlay;
        private readonly string m_Name;
        
        public IECPLTextEditorInfoDetailsAreaSegmentAccObj(AccessibleObject owner, 
            IECPLTextEditor textViewCtrl, int visibleLineNumber, int visibleLineNumberOffset, string segmentTypeName, int id)
            : base(textViewCtrl, visibleLineNumber, segmentTypeName)
        {
            // owner is dereferenced below and returned as Parent, so null is rejected before any
            // field is set.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            m_Owner = owner;
            m_VisibleLineNumberOffset = visibleLineNumberOffset;
            m_ID = id;
            m_Name = c_InfoDetailSegmentName + m_ID.ToString();
            // The owner is the row; its parent is the area object whose AreaTypeName names the
            // overlay class to look for.
            var areaObj = m_Owner.Parent as IECPLTextEditorInfoDetailsAreaAccObj;
            if (areaObj != null)
            {
                m_InfoDetailsOverlay = null;
                // Matching uses the runtime class's simple name, not its full name, and the first
                // overlay that matches wins; for the debug area that is an overlay whose class is
                // named DebugDetailsOverlay.
                List<OverlayBase> overlays = TextViewCtrl.OverlayManager.GetAllOverlays();
                foreach (OverlayBase overlay in overlays)
                {
                    if (overlay.GetType().Name == areaObj.AreaTypeName)
                    {
                        m_InfoDetailsOverlay = overlay;
                        break;
                    }
                }
            }
        }
        
        public override Rectangle Bounds
        {
            get
            {
                // The bounding rectangle in screen coordinates. All coordinates are relative to the upper-left corner of the screen.
                Rectangle myBounds = Rectangle.Empty;
                // This is the same area object the constructor resolved, because Parent returns
                // m_Owner.
                var areaObj = this.Parent.Parent as IECPLTextEditorInfoDetailsAreaAccObj;
                if (areaObj != null)
                {
                    if (m_InfoDetailsOverlay != null)
                    {
                        if (m_InfoDetailsOverlay is InfoDetailsOverlayBase)
                        {
                            // Gap between the total line height and the text height, for example
                            // 20 minus 16 gives 4; it is kept free before each splitter and,
                            // halved, used as the vertical inset.
                            int marginHeight = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
                            // -1 marks a column that is not laid out; a segment that no branch
                            // below assigns keeps it and gets an empty rectangle.
                            int matchX = -1;
                            int matchWidth = -1;
                            if (SegmentTypeName == InfoAreaConstansts.ForceSegment || SegmentTypeName == InfoAreaConstansts.NameSegment)
                            {
                                // Force Segment ist fester Bestandteil im Hauptblock und nicht abhängig von anderen Elementen
                                // Name Segment ist auch immer vorhanden
                                if (SegmentTypeName == InfoAreaConstansts.ForceSegment)
                                {
                                    // Force takes a square at the start of the row, as wide as the
                                    // text line is high.
                                    matchX = 0;
                                    matchWidth = TextViewCtrl.LineHeightPX;
                                }
                                else if (SegmentTypeName == InfoAreaConstansts.NameSegment)
                                {
                                    // Name starts after the force square plus one margin and ends
                                    // one margin before splitter 0; with line height 16, margin 4
                                    // and splitter 0 at 120 it spans x 20 to 116, width 96.
                                    matchX = TextViewCtrl.LineHeightPX + marginHeight;
                                    matchWidth = ((InfoDetailsOverlayBase)m_InfoDetailsOverlay).GetSplitterPX(0) - marginHeight - matchX;
                                }
                            }
                            // The area switch assigns only value, absolute and comment segments,
                            // so force and name keep the positions set above in every area.
                            switch (areaObj.AreaTypeName)
                            {
                                case InfoAreaConstansts.AbsoluteInfoDetailsOverlay:
                                    // Value ist immer vorhanden
                                    if (SegmentTypeName == InfoAreaConstansts.ValueSegment)
                                    {
                                        matchX = ((InfoDetailsOverlayBase)m_InfoDetailsOverlay).GetSplitterPX(0);
                                        // With comments shown, the value column ends one margin
                                        // before splitter 1; otherwise it stretches to the overlay
                                        // width less the right padding and margin.
                                        if (TextViewCtrl.CommentMode != ShowTagCommentsValues.NoComment)
                                        {
                                            // Comment ist in absolute optional vorhanden
                                            matchWidth = ((InfoDetailsOverlayBase)m_InfoDetailsOverlay).GetSplitterPX(1) - marginHeight - matchX;
                                        }
                                        else
                                        {
                                            matchWidth = m_InfoDetailsOverlay.WidthPX - m_InfoDetailsOverlay.PaddingRightPX - marginHeight - matchX;
                                        }
                                    }
                                    else if (SegmentTypeName == InfoAreaConstansts.CommentSegment && TextViewCtrl.CommentMode != ShowTagCommentsValues.NoComment)
                                    {
                                        // The comment column runs from splitter 1 to the right
                                        // edge; in NoComment mode no branch assigns it and its
                                        // rectangle stays empty.
                                        matchX = ((InfoDetailsOverlayBase)m_InfoDetailsOverlay).GetSplitterPX(1);
                                        matchWidth = m_InfoDetailsOverlay.WidthPX - m_InfoDetailsOverlay.PaddingRightPX - marginHeight - matchX;
                                    }
                                    break;
                                case InfoAreaConstansts.DebugDetailsOverlay:
                                    // In the debug area the absolute column sits between splitters
                                    // 0 and 1 and is laid out only while AbsolutInfoMode is on.
                                    if (SegmentTypeName == InfoAreaConstansts.AbsoluteSegment && TextViewCtrl.AbsolutInfoMode)
                                    {
                                        // Absolutewert ist optional vorhanden
                                        matchX = ((InfoDetailsOverlayBase)m_InfoDetailsOverlay).GetSplitterPX(0);
                                        matchWidth = ((InfoDetailsOverlayBase)m_InfoDetailsOverlay).GetSplitterPX(1) - marginHeight - matchX;
                                    }
                                    else if (SegmentTypeName == InfoAreaConstansts.ValueSegment)
                                    {
                                        // Value ist immer vorhanden
                                        matchX = ((InfoDetailsOverlayBase)m_InfoDetailsOverlay).GetSplitterPX(1);
                                        if (TextViewCtrl.CommentMode != ShowTagCommentsValues.NoComment)
                                        {
                                            // Comment ist in absolute optional vorhanden
                                            matchWidth = ((InfoDetailsOverlayBase)m_InfoDetailsOverlay).GetSplitterPX(2) - marginHeight - matchX;
                                        }
                                        else
                                        {
                                            matchWidth = m_InfoDetailsOverlay.WidthPX - m_InfoDetailsOverlay.PaddingRightPX - marginHeight - matchX;
                                        }
                                    }
                                    else if (SegmentTypeName == InfoAreaConstansts.CommentSegment && TextViewCtrl.CommentMode != ShowTagCommentsValues.NoComment)
                                    {
                                        // Comment ist in absolute optional vorhanden
                                        matchX = ((InfoDetailsOverlayBase)m_InfoDetailsOverlay).GetSplitterPX(2);
                                        matchWidth = m_InfoDetailsOverlay.WidthPX - m_InfoDetailsOverlay.PaddingRightPX - marginHeight - matchX;
                                    }
                                    break;
                                case InfoAreaConstansts.CommentDetailsOverlay:
                                    if (SegmentTypeName == InfoAreaConstansts.CommentSegment)
                                    {
                                        // Comment ist immer vorhanden
                                        matchX = ((InfoDetailsOverlayBase)m_InfoDetailsOverlay).GetSplitterPX(0);
                                        matchWidth = m_InfoDetailsOverlay.WidthPX - m_InfoDetailsOverlay.PaddingRightPX - marginHeight - matchX;
                                    }
                                    break;
                                default:
                                    break;
                            }
                            // A width that comes out negative also fails this test, so such a
                            // segment reports an empty rectangle as well.
                            if (matchX > -1 && matchWidth > -1)
                            {
                                // Positions are offsets from the row's bounds: a row at (300, 500)
                                // and the name example above give X 320, Y 502, width 96, height
                                // 16.
                                Rectangle rectParentAcc = Parent.Bounds;
                                myBounds.X = rectParentAcc.X + matchX;
                                myBounds.Y = rectParentAcc.Y + (marginHeight / 2);
                                myBounds.Width = matchWidth;
                                myBounds.Height = TextViewCtrl.LineHeightPX;
                            }
                        }
                    }
                }
                return myBounds;
            }
        }

        public override string Description
        {
            get
            {
                AccessibilityDescriptionWriter descriptionWriter = new AccessibilityDescriptionWriter(c_InfoDetailsSegmentObject);
                // When the grandparent is not an area object, the colour helpers get an empty area
                // name instead of failing on null.
                var areaTypeName = (this.Parent.Parent as IECPLTextEditorInfoDetailsAreaAccObj)?.AreaTypeName ?? string.Empty;
                descriptionWriter.AppendDescriptionAttribute(InfoAreaConstansts.PropertyBackColor, DetermineBackColor(areaTypeName));
                descriptionWriter.AppendDescriptionAttribute(InfoAreaConstansts.PropertyTextColor, DetermineTextColor(areaTypeName));
                
                return descriptionWriter.ToString();
            }
        }

        public override int GetChildCount()
        {
            // Segments are leaves of the accessibility tree.
            return 0;
        }


        public override string Name
        {
            get 
            {
                return m_Name;
            }
        }

        public override AccessibleObject Navigate(AccessibleNavigation navdir)
        {
            AccessibleObject naviTarget = null;
            // Only Next and Previous move, to the owner's children at id plus or minus one; every
            // other direction returns null.
            switch (navdir)
            {
                case AccessibleNavigation.FirstChild:
                    break;
                case AccessibleNavigation.LastChild:
                    break;
                case AccessibleNavigation.Up:
                    break;
                case AccessibleNavigation.Down:
                    break;
                case AccessibleNavigation.Left:
                    break;
                case AccessibleNavigation.Right:
                    break;
                case AccessibleNavigation.Next:
                    naviTarget = Parent.GetChild(m_ID + 1);
                    break;
                case AccessibleNavigation.Previous:
                    naviTarget = Parent.GetChild(m_ID - 1);
                    break;
                default:
                    break;
            }
            return naviTarget;
        }

        public override AccessibleObject Parent
        {
            get
            {
                return m_Owner;
            }
        }


        public override AccessibleRole Role
        {
            get
            {
                // The owning row holds its segments as cells.
                return AccessibleRole.Cell;
            }
        }

        public override AccessibleStates State
        {
            get
            {
                // The states
                AccessibleStates state = AccessibleStates.None;

                state |= AbstractEditorAccObj.GetOffscreenState(TextViewCtrl, this);

                // Focus is decided per line: every segment whose visible line number equals the
                // caret's row reports Focused at the same time.
                if (TextViewCtrl.CaretHandler.CaretPositionRC.Y == VisibleLineNumber)
                {
                    state |= AccessibleStates.Focused;
                }

                state |= AccessibleStates.Focusable;
                return state;
            }
        }

        public override string Value
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // The text is looked up again on every read, from the editor's list for this line
                // at the stored offset; area types other than the three handled give an empty
                // string.
                var areaObj = this.Parent.Parent as IECPLTextEditorInfoDetailsAreaAccObj;
                if (areaObj != null)
                {
                    string areaTypeName = areaObj.AreaTypeName;
                    switch (areaTypeName)
                    {
                        case InfoAreaConstansts.AbsoluteInfoDetailsOverlay:
                            List<ITEAbsolutInfoNode> shows = TextViewCtrl.GetSymAbsDetailNodes(VisibleLineNumber);
                            // If the offset is past the end of the list, the text stays empty
                            // instead of the index throwing.
                            if (shows.Count > m_VisibleLineNumberOffset)
                            {
                                ITEAbsolutInfoNode show = shows[m_VisibleLineNumberOffset];
                                // Entries without an ident give no text for any segment.
                                if (show.Ident != null)
                                {
                                    switch (SegmentTypeName)
                                    {
                                        case InfoAreaConstansts.ForceSegment:
                                            break;
                                        case InfoAreaConstansts.NameSegment:
                                            sb.Append(TextViewCtrl.GetDisplayName(show.Ident));
                                            break;
                                        case InfoAreaConstansts.ValueSegment:
                                            // Only operand idents carry an absolute display
                                            // string; other idents give an empty value.
                                            sb.Append(show.Ident is IOperand ? ((IOperand)show.Ident).AbsDispString : string.Empty);
                                            break;
                                        case InfoAreaConstansts.CommentSegment:
                                            sb.Append(TextViewCtrl.GetComment(show.Ident));
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            break;
                        case InfoAreaConstansts.DebugDetailsOverlay:
                            var debugElements = TextViewCtrl.DebugManager.GetDebugDetailNodes(VisibleLineNumber);
                            if (debugElements.Count > m_VisibleLineNumberOffset)
                            {
                                var debugElement = debugElements[m_VisibleLineNumberOffset];
                                // Debug entries supply their own display name, absolute value and
                                // output string; only the comment is fetched from the editor by
                                // ident.
                                switch (SegmentTypeName)
                                {
                                    case InfoAreaConstansts.ForceSegment:
                                        break;
                                    case InfoAreaConstansts.NameSegment:
                                        sb.Append(debugElement.DisplayName);
                                        break;
                                    case InfoAreaConstansts.AbsoluteSegment:
                                        // Absolute text appears only while the mode is on, the
                                        // same condition under which Bounds lays the column out.
                                        if (TextViewCtrl.AbsolutInfoMode)
                                        {
                                            sb.Append(debugElement.AbsoluteDisplayValue);
                                        }
                                        break;
                                    case InfoAreaConstansts.ValueSegment:
                                        sb.Append(debugElement.DebugItem.OutputString);
                                        break;
                                    case InfoAreaConstansts.CommentSegment:
                                        sb.Append(TextViewCtrl.GetComment(debugElement.Ident));
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        case InfoAreaConstansts.CommentDetailsOverlay:
                            var comments = TextViewCtrl.GetCommentDetailNodes(VisibleLineNumber);
                            if (comments.Count > m_VisibleLineNumberOffset)
                            {
                                var comment = comments[m_VisibleLineNumberOffset];
                                if (comment.Ident != null) // Leerzeile bitte auslassen
                                {
                                    // The comment area has no value or absolute column, so those
                                    // segments give an empty string, as force does.
                                    switch (SegmentTypeName)
                                    {
                                        case InfoAreaConstansts.ForceSegment:
                                            break;
                                        case InfoAreaConstansts.NameSegment:
                                            sb.Append(TextViewCtrl.GetDisplayName(comment.Ident));
                                            break;
                                        case InfoAreaConstansts.CommentSegment:
                                            sb.Append(TextViewCtrl.GetComment(comment.Ident));
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            break;
                    }
                }

                return sb.ToString();
            }
        }
    }
}
