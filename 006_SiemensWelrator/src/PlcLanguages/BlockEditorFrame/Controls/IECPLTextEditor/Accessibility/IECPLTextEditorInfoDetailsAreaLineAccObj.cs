/*
 * Exposes one row of an info-details overlay (absolute info, debug or comment details) to
 * accessibility clients as a Row whose children are its segments. The owning area object creates
 * one instance per detail node of the caret's line and passes the node's position as the id. At
 * construction the row looks up the overlay whose runtime type name matches the owner's area type,
 * and Bounds uses that overlay's padding. Value, the child list and State are all recomputed on
 * each query from the editor's current detail nodes, caret and display modes, so the only state
 * kept is the constructor arguments and the overlay reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Accessibility;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
    //I18N: MS READY
    /// <summary>
    /// AccessibleObject for the Info- and Debug-Details-Area + a line within the TextEditor
    /// </summary>
    public class IECPLTextEditorInfoDetailsAreaLineAccObj : AccessibleObject
    {
        /// <summary>
        /// the Accessibleobject, which 'owned' this Accessibleobject
        /// </summary>
        private readonly AccessibleObject m_Owner;

        /// <summary>
        /// Textview containing the Overlay
        /// </summary>
        private readonly IECPLTextEditor m_TextViewCtrl;

        /// <summary>
        /// line identifier (line within the text of the symbolic PL editor, not logical)
        /// </summary>
        private readonly int m_VisibleLineNumber;

        /// <summary>
        /// id of this accessible object (index within the parent-objects children list)
        /// </summary>
        private readonly int m_ID;

        /// <summary>
        /// Details- Overlay of this AccObj
        /// </summary>
        private readonly OverlayBase m_InfoDetailsOverlay;

        /// <summary>
        /// Constructor of the IECPLTextEditorInfoDetailsAreaLineAccObj
        /// </summary>
        /// <param name="owner">owning Details-AccessibleObject</param>
        /// <param name="textViewCtrl">containing TextViewCtrl</param>
        /// <param name="visibleLineNumber">line identifier</param>
        /// <param name="id">index within the parent-objects children list</param>
        public IECPLTextEditorInfoDetailsAreaLineAccObj(AccessibleObject owner, IECPLTextEditor textViewCtrl,
            int visibleLineNumber, int id)
        {
            // Both checks run before any field is set, so a failed construction never leaves a
            // partly built object.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            if (textViewCtrl == null)
            {
                throw new ArgumentNullException("textViewCtrl");
            }

            m_Owner = owner;
            m_TextViewCtrl = textViewCtrl;
            m_VisibleLineNumber = visibleLineNumber;
            m_ID = id;

            // The overlay lookup needs the area type name, which only the concrete area class
            // carries; with any other owner type the overlay stays null and Bounds later reports
            // Rectangle.Empty.
            IECPLTextEditorInfoDetailsAreaAccObj infoDetailsAccObj = m_Owner as IECPLTextEditorInfoDetailsAreaAccObj;
            if (infoDetailsAccObj != null)
            {
                m_InfoDetailsOverlay = null;
                // Overlays are matched by their runtime class name, not by reference, so the area
                // type names used by the owner must equal the overlay class names exactly; the
                // first match wins and later ones are ignored.
                List<OverlayBase> overlays = m_TextViewCtrl.OverlayManager.GetAllOverlays();
                foreach (OverlayBase overlay in overlays)
                {
                    if (overlay.GetType().Name == infoDetailsAccObj.AreaTypeName)
                    {
                        m_InfoDetailsOverlay = overlay;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Return the Bounds of the Overlay
        /// </summary>
        public override Rectangle Bounds
        {
            // Rows are laid out as a vertical stack inside the parent area, one line height per
            // row, indented by the overlay's paddings; the parent's Bounds is already in the same
            // coordinate space, so only the offsets are added.
            get
            {
                // Stays empty (all zeros) when no overlay was found at construction.
                Rectangle rect = Rectangle.Empty;
                if (m_InfoDetailsOverlay != null)
                {
                    // Example: parent at (100,200) with width 400, left padding 4, top padding 2,
                    // right padding 6, line height 18 and m_ID 2 gives X 104, Y 200+2+36 = 238,
                    // width 390, height 18.
                    Rectangle parentRect = Parent.Bounds;
                    rect.X = parentRect.X + m_InfoDetailsOverlay.PaddingLeftPX;
                    //Y = YOffset + PaddingOverlay + SymLineNo * LineHeight
                    rect.Y = parentRect.Y + m_InfoDetailsOverlay.PaddingTopPX +
                             (m_ID * m_TextViewCtrl.LineHeightTotalPX);
                    rect.Width = parentRect.Width - m_InfoDetailsOverlay.PaddingLeftPX - m_InfoDetailsOverlay.
                        PaddingRightPX;
                    rect.Height = m_TextViewCtrl.LineHeightTotalPX;
                }
                return rect;
            }
        }

        /// <summary>
        /// The accessible descripotion of the Overlay of this AccObj
        /// </summary>
        public override string Description
        {
            get
            {
                // The row is tied to the text line through the first visible node of that line;
                // when the line has no such node, only the base description without the connection
                // suffix is returned.
                IPLINode node = m_TextViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(m_VisibleLineNumber);
                if (node != null)
                {
                    return string.Format("#AD.IEC:InfoDetailsLineObject;ConnectedTo=BRIVOBEXLine {0}", node.LineNumber);
                }
                return "#AD.IEC:InfoDetailsLineObject";
            }
        }

        /// <summary>
        /// Return the child AccessibleObject for a certain index
        /// </summary>
        /// <param name="index">index of child</param>
        /// <returns>the child AccessibleObject or NULL</returns>
        public override AccessibleObject GetChild(int index)
        {
            // The child list is rebuilt on every call, so each call hands out new segment objects
            // and reflects the current comment and absolute-info modes.
            ArrayList childList = GetChildList();

            // Out-of-range indexes, including -1 from LastChild on an empty list, give null
            // instead of an exception.
            if ((index >= 0) && (index < childList.Count))
            {
                return childList[index] as AccessibleObject;
            }
            return null;
        }

        /// <summary>
        /// Return the number of child AccessibleObjects
        /// </summary>
        /// <returns>the number of child AccessibleObjects</returns>
        public override int GetChildCount()
        {
            // Building the whole list just to count it keeps count and GetChild consistent with
            // the same creation logic.
            return GetChildList().Count;
        }

        /// <summary>
        /// The friendly name of the Overlay of this AccObj
        /// </summary>
        public override string Name
        {
            // The name carries only the row position, e.g. the first row is "InfoDetailsLine 0";
            // it does not depend on the node's content.
            get { return "InfoDetailsLine " + m_ID; }
        }

        /// <summary>
        /// Navigate to a related AccessibleObject
        /// </summary>
        /// <param name="navdir">direction to navigate to</param>
        /// <returns>the related (parent, child, sibling) AccessibleObject or NULL</returns>
        public override AccessibleObject Navigate(AccessibleNavigation navdir)
        {
            AccessibleObject objToNavigateTo = null;
            switch (navdir)
            {
                // FirstChild and LastChild use this row's own segment list; directions other than
                // the four handled ones return null.
                case AccessibleNavigation.FirstChild:
                    objToNavigateTo = GetChild(0);
                    break;
                case AccessibleNavigation.LastChild:
                    objToNavigateTo = GetChild(GetChildList().Count - 1);
                    break;
                // Sibling navigation relies on m_ID being this row's index in the parent's child
                // list; at either end the parent's range check yields null. The parent rebuilds
                // its list too, so the sibling returned is a new instance.
                case AccessibleNavigation.Next:
                    objToNavigateTo = Parent.GetChild(m_ID + 1);
                    break;
                case AccessibleNavigation.Previous:
                    objToNavigateTo = Parent.GetChild(m_ID - 1);
                    break;
            }
            return objToNavigateTo;
        }

        /// <summary>
        /// The Accessibleobject, which 'owned' this Accessibleobject
        /// </summary>
        public override AccessibleObject Parent
        {
            // The owner is both the parent for navigation and the source of the area type used by
            // Value and by the child list.
            get { return m_Owner; }
        }

        /// <summary>
        /// The role of this Accessibleobject
        /// </summary>
        public override AccessibleRole Role
        {
            // Row fits the layout: each instance is one horizontal strip of the area, split into
            // segment children.
            get { return AccessibleRole.Row; }
        }

        /// <summary>
        /// state of the Accessibleobject
        /// </summary>
        public override AccessibleStates State
        {
            get
            {
                AccessibleStates state = AccessibleStates.None;
                // Offscreen is decided by the shared editor helper from this row's bounds relative
                // to the editor control.
                state |= AbstractEditorAccObj.GetOffscreenState(m_TextViewCtrl, this);
                // Rows are always reported focusable, whether or not the caret is on their line.
                state |= AccessibleStates.Focusable;
                // The stored line number is fixed when the row is created, while the caret row is
                // read live, so this flag can change after construction without the row being
                // rebuilt.
                if (m_TextViewCtrl.CaretHandler.CaretPositionRC.Y == m_VisibleLineNumber)
                {
                    state |= AccessibleStates.Focused;
                }

                return state;
            }
        }

        /// <summary>
        /// Description for variable and value
        /// </summary>
        public override string Value
        {
            get
            {
                StringBuilder valueBldr = new StringBuilder();

                // Value text depends on which kind of area owns the row; with an owner of another
                // type the result is an empty string.
                IECPLTextEditorInfoDetailsAreaAccObj detailsAccObj = Parent as IECPLTextEditorInfoDetailsAreaAccObj;
                if (detailsAccObj != null)
                {
                    switch (detailsAccObj.AreaTypeName)
                    {
                        case "AbsolutInfoDetailsOverlay":
                            // determine symbol name and value 
                            // - ids to get the right information
                            List<ITEAbsolutInfoNode> nodes =
                                m_TextViewCtrl.GetSymAbsDetailNodes(m_VisibleLineNumber);

                            // The detail nodes are fetched again here and m_ID picks this row's
                            // node; if the list has shrunk since the row was created the count
                            // check yields an empty value rather than an index exception.
                            if (nodes.Count > m_ID)
                            {
                                ITEAbsolutInfoNode absInfoNode = nodes[m_ID];
                                // Nodes without an identifier contribute nothing, so such a row
                                // has an empty value.
                                if (absInfoNode.Ident != null)
                                {
                                    valueBldr.Append(m_TextViewCtrl.GetDisplayName(absInfoNode.Ident));
                                    valueBldr.Append(" ");
                                    // Only operands have an absolute display string; for any other
                                    // identifier the text ends with the trailing separator space
                                    // and no value.
                                    valueBldr.Append(absInfoNode.Ident is IOperand ?
                                                         ((IOperand) absInfoNode.Ident).AbsDispString :
                                                         string.Empty);

                                    // The comment part is appended whenever comments are shown in
                                    // any mode other than None, matching the optional Comment
                                    // segment created for this area.
                                    if (m_TextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                                    {
                                        valueBldr.Append(" ");
                                        valueBldr.Append(m_TextViewCtrl.GetComment(absInfoNode.Ident));
                                    }
                                }
                            }

                            break;
                        case "DebugDetailsOverlay":
                            // determine symbol name and value 
                            // - ids to get the right information
                            List<DebugSupport.ITEDebugElement> debugNodes
                                = m_TextViewCtrl.DebugManager.GetDebugDetailNodes(m_VisibleLineNumber);

                            // Same index rule as the absolute case: m_ID must still be a valid
                            // position in the current debug node list.
                            if (debugNodes.Count > m_ID)
                            {
                                DebugSupport.ITEDebugElement debugInfoNode = debugNodes[m_ID];

                                // Resulting order is display name, optional absolute value, debug
                                // output string and optional comment, each separated by one space,
                                // e.g. "Tag1 5" with both options off.
                                valueBldr.Append(debugInfoNode.DisplayName);

                                // The absolute value is included only while absolute info is shown
                                // in the editor, mirroring the optional Absolut segment.
                                if (m_TextViewCtrl.AbsolutInfoMode)
                                {
                                    valueBldr.Append(" ");
                                    valueBldr.Append(debugInfoNode.AbsoluteDisplayValue);
                                }

                                valueBldr.Append(" ");
                                valueBldr.Append(debugInfoNode.DebugItem.OutputString);

                                if (m_TextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                                {
                                    valueBldr.Append(" ");
                                    valueBldr.Append(m_TextViewCtrl.GetComment(debugInfoNode.Ident));
                                }
                            }

                            break;
                        case "CommentDetailsOverlay":
                            List<ITEAbsolutInfoNode> commentNodes =
                                m_TextViewCtrl.GetCommentDetailNodes(m_VisibleLineNumber);

                            // Comment rows always include the comment, independent of the comment
                            // mode, since the whole area exists to show comments.
                            if (commentNodes.Count > m_ID)
                            {
                                ITEAbsolutInfoNode commentInfoNode = commentNodes[m_ID];
                                if (commentInfoNode.Ident != null)
                                {
                                    valueBldr.Append(m_TextViewCtrl.GetDisplayName(commentInfoNode.Ident));
                                    valueBldr.Append(" ");
                                    valueBldr.Append(m_TextViewCtrl.GetComment(commentInfoNode.Ident));
                                }
                            }
                            break;
                    }
                }

                return valueBldr.ToString();
            }
            // The setter accepts and discards any value, so clients cannot edit the row through
            // accessibility.
            set { }
        }

        #region Template Methods

        /// <summary>
        /// Factory-Method for segment objects
        /// </summary>
        /// <remarks>Template method of pattern GetChildList, can be overwritten in subclass</remarks>
        /// <param name="owner">owning Details-AccessibleObject</param>
        /// <param name="textViewCtrl">containing TextViewCtrl</param>
        /// <param name="visibleLineNumber">line identifier</param>
        /// <param name="visibleLineNumberOffset">line identifier (difference to the startoffset
        /// of the overlay, i. e. insert "1")</param>
        /// <param name="segmentTypeName">type of the segment to create</param>
        /// <param name="id">index within the parent-objects children list</param>
        /// <returns>the new Segment AccessibleObject</returns>
        protected virtual IECPLTextEditorInfoDetailsAreaSegmentAccObj CreateInfoDetailsAreaSegmentObject(
            AccessibleObject owner, IECPLTextEditor textViewCtrl, int visibleLineNumber, int visibleLineNumberOffset,
            string segmentTypeName, int id)
        {
            // Kept as a separate virtual factory so a subclass can substitute its own segment type
            // while reusing the segment order defined below.
            return new IECPLTextEditorInfoDetailsAreaSegmentAccObj(owner, textViewCtrl, visibleLineNumber,
                                                                   visibleLineNumberOffset, segmentTypeName, id);
        }

        /// <summary>
        /// Create necessary AccObjects and add them to the Accessible child list
        /// </summary>
        /// <remarks>Template method of pattern GetChildList, can be overwritten in subclass</remarks>
        /// <param name="childList"></param>
        /// <param name="owner"></param>
        /// <param name="textViewCtrl">containing TextViewCtrl</param>
        /// <param name="visibleLineNumber">line identifier</param>
        /// <param name="visibleLineNumberOffset">line identifier (difference to the startoffset
        /// of the overlay, i. e. insert "1")</param>
        protected virtual void CreateInfoDetailsAreaSegmentObjects(ArrayList childList, AccessibleObject owner,
            IECPLTextEditor textViewCtrl, int visibleLineNumber, int visibleLineNumberOffset)
        {
            // The segment set is chosen by the parent's area type; with a parent of another type
            // no segments are created and the row has no children.
            IECPLTextEditorInfoDetailsAreaAccObj detailsAccObj = Parent as IECPLTextEditorInfoDetailsAreaAccObj;
            if (detailsAccObj != null)
            {
                switch (detailsAccObj.AreaTypeName)
                {
                    case "AbsolutInfoDetailsOverlay":
                        // Each segment's id is the list count at the moment it is added, so ids
                        // run 0, 1, 2, ... in the order shown here and match their indexes in the
                        // child list.
                        childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                         visibleLineNumberOffset, "Force",
                                                                         childList.Count));
                        childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                         visibleLineNumberOffset, "Name",
                                                                         childList.Count));
                        childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                         visibleLineNumberOffset, "Value",
                                                                         childList.Count));
                        // Absolute rows get three segments (Force, Name, Value) or four when
                        // comments are shown.
                        if (m_TextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                        {
                            childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                             visibleLineNumberOffset, "Comment",
                                                                             childList.Count));
                        }
                        break;
                    case "DebugDetailsOverlay":
                        childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                         visibleLineNumberOffset, "Force",
                                                                         childList.Count));
                        childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                         visibleLineNumberOffset, "Name",
                                                                         childList.Count));
                        // Debug rows get between three and five segments; with absolute info and
                        // comments both on the order is Force 0, Name 1, Absolut 2, Value 3,
                        // Comment 4, and with both off it is Force 0, Name 1, Value 2.
                        if (textViewCtrl.AbsolutInfoMode)
                        {
                            childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                             visibleLineNumberOffset, "Absolut",
                                                                             childList.Count));
                        }
                        childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                         visibleLineNumberOffset, "Value",
                                                                         childList.Count));
                        // This reads the mode from the field while the absolute check above uses
                        // the parameter; GetChildList passes the field as that parameter, so both
                        // refer to the same editor there.
                        if (m_TextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                        {
                            childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                             visibleLineNumberOffset, "Comment",
                                                                             childList.Count));
                        }
                        break;
                    case "CommentDetailsOverlay":
                        // Comment rows always get exactly three segments, with no optional parts.
                        childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                         visibleLineNumberOffset, "Force",
                                                                         childList.Count));
                        childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                         visibleLineNumberOffset, "Name",
                                                                         childList.Count));
                        childList.Add(CreateInfoDetailsAreaSegmentObject(owner, textViewCtrl, visibleLineNumber,
                                                                         visibleLineNumberOffset, "Comment",
                                                                         childList.Count));
                        break;
                }
            }
        }

        #endregion Template Methods

        #region Private Methods

        /// <summary>
        /// Return all child AccessibleObjects as ArrayList
        /// </summary>
        /// <returns>the child AccessibleObjects as ArrayList</returns>
        private ArrayList GetChildList()
        {
            ArrayList childList = new ArrayList();
            // The row index doubles as the line offset within the overlay, so the first detail row
            // has offset 0, the second 1, and so on.
            int lineNumberOffset = m_ID;
            // Passing this row as owner makes it the parent of every segment, so segment
            // navigation and bounds resolve against this row.
            CreateInfoDetailsAreaSegmentObjects(childList, this, m_TextViewCtrl, m_VisibleLineNumber,
                                                lineNumberOffset);
            return childList;
        }

        #endregion Private Methods
    }
}
