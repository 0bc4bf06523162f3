/*
 * Exposes one row of an editor info area to accessibility clients as a Row object whose children
 * are per-column Cell objects. The constructor finds the overlay whose runtime class name matches
 * the owning area's AreaTypeName. Bounds uses that overlay's padding and the editor's line height
 * to place the row. Every property first maps the stored row to a line the tree knows, plus an
 * offset of extra detail rows below it, then reads the detail node at that offset. Children are
 * rebuilt on each GetChild, GetChildCount and Navigate call through the virtual
 * CreateInfoAreaSegmentObjects, so the set of children follows the current comment and
 * absolute-info modes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Accessibility;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Interface;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
  public class IECPLTextEditorInfoAreaLineAccObj : AccessibleObject
  {
    #region methods

    /// <summary>
    /// owner is normally the info area object. id is this row's index among the owner's children,
    /// which Navigate relies on for Next and Previous. visibleLineNumber may be a detail row that
    /// has no logical line of its own.
    /// </summary>
    public IECPLTextEditorInfoAreaLineAccObj
    (
      AccessibleObject owner,
      IECPLTextEditor textViewCtrl,
      int            visibleLineNumber,
      int            id
    )
    {
      if (owner == null)
        throw new ArgumentNullException("owner");
      if (textViewCtrl == null)
        throw new ArgumentNullException("textViewCtrl");

      m_Owner             = owner;
      m_TextViewCtrl      = textViewCtrl;
      m_VisibleLineNumber = visibleLineNumber;
      m_ID                = id;
      // The overlay is looked up only when the owner is an info area; otherwise m_InfoOverlay
      // stays null and Bounds returns Rectangle.Empty. The match compares the overlay's runtime
      // class name with AreaTypeName, and the first match wins.
      IECPLTextEditorInfoAreaAccObj info_area_obj = m_Owner as IECPLTextEditorInfoAreaAccObj;
      if (info_area_obj != null)
      {
        m_InfoOverlay = null;
        var overlays = m_TextViewCtrl.OverlayManager.GetAllOverlays();
        foreach (var overlay in overlays)
        {
          if (overlay.GetType().Name == info_area_obj.AreaTypeName)
          {
            m_InfoOverlay = overlay;
            break;
          }
        }
      }
    }

    public override Rectangle Bounds
    {
      get
      {
        Rectangle rc = Rectangle.Empty;
        if (m_InfoOverlay != null)
        {
          int visible_line_no_offset;
          // When the row had to be walked back, line_no plus the offset equals the stored row
          // again, so a detail row is placed below its owning line. Example: top padding 4, total
          // line height 20 and row 7 give Y = parent Y + 4 + 7 * 20 = parent Y + 144.
          int line_no = GetRealVisibleLineNumber(m_VisibleLineNumber, out visible_line_no_offset);
          if (line_no > -1)
          {
            Rectangle parent_rc = Parent.Bounds;
            rc.X        = parent_rc.X + m_InfoOverlay.PaddingLeftPX;
            rc.Y        = parent_rc.Y + m_InfoOverlay.PaddingTopPX + ((line_no + visible_line_no_offset) * m_TextViewCtrl.LineHeightTotalPX);
            // The row spans the parent's width less the overlay's left and right padding, and it
            // is one total line height tall.
            rc.Width    = parent_rc.Width  - m_InfoOverlay.PaddingLeftPX - m_InfoOverlay.PaddingRightPX;
            rc.Height   = m_TextViewCtrl.LineHeightTotalPX;
          }
        }
        return rc;
      }
    }

    public override string Description
    {
      get
      {
        int visible_line_no_offset;
        int line_no = GetRealVisibleLineNumber(m_VisibleLineNumber, out visible_line_no_offset);
        if (line_no > -1)
        {
          // The description links the row to the first visible node of its line. Without a
          // resolved line or a node, only the bare tag is returned.
          IPLINode node = m_TextViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(line_no);
          if (node != null)
          {
            return string.Format(CultureInfo.CurrentCulture, "#AD.IEC:InfoLineObject;ConnectedTo=BRIVOBEXLine {0}", node.LineNumber);
          }
        }
        return string.Format(CultureInfo.CurrentCulture, "#AD.IEC:InfoLineObject");
      }
    }

    public override AccessibleObject GetChild(int index)
    {
      // A new child list is built on each call, so an index is only meaningful against the modes
      // in effect at that moment.
      var subObjects = GetChildList();
      if ((index >= 0) && (index < subObjects.Count))
        return subObjects[index] as AccessibleObject;
      else
        return null;
    }

    public override int GetChildCount()
    {
      return GetChildList().Count;
    }

    public override string Name
    {
      get
      {
        return "InfoLine " + m_ID.ToString(CultureInfo.CurrentCulture);
      }
    }

    public override AccessibleObject Navigate(AccessibleNavigation navdir)
    {
      AccessibleObject res = null;
      switch (navdir)
      {
        case AccessibleNavigation.FirstChild:
          res = GetChild(0);
          break;
        case AccessibleNavigation.LastChild:
          // With an unknown area type the list is empty, the index becomes -1, and GetChild
          // returns null.
          res = GetChild(GetChildList().Count - 1);
          break;
        case AccessibleNavigation.Next:
          // Siblings are reached by asking the parent for index m_ID plus or minus one; the
          // parent's own GetChild decides what happens past either end.
          res = Parent.GetChild(m_ID + 1);
          break;
        case AccessibleNavigation.Previous:
          res = Parent.GetChild(m_ID - 1);
          break;
      }
      return res;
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
        return AccessibleRole.Row;
      }
    }

    public override AccessibleStates State
    {
      get
      {
        AccessibleStates info_line_obj_state = AccessibleStates.None;
        int visible_line_no_offset;
        int line_no = GetRealVisibleLineNumber(m_VisibleLineNumber, out visible_line_no_offset);
        if (line_no > -1)
        {
          // Rows that do not resolve to a line report no state at all. A row is Focused when the
          // caret's line (CaretPositionRC.Y) equals the resolved line, so every detail row of that
          // line is Focused too.
          info_line_obj_state |= AbstractEditorAccObj.GetOffscreenState(m_TextViewCtrl, this);
          info_line_obj_state |= AccessibleStates.Focusable;
          if (m_TextViewCtrl.CaretHandler.CaretPositionRC.Y == line_no)
            info_line_obj_state |= AccessibleStates.Focused;
        }
        return info_line_obj_state;
      }
    }

    public override string Value
    {

      get
      {
        StringBuilder sb = new StringBuilder();
        IECPLTextEditorInfoAreaAccObj info_area_obj = Parent as IECPLTextEditorInfoAreaAccObj;
        if (info_area_obj != null)
        {
          int visible_line_no_offset;
          int line_no = GetRealVisibleLineNumber(m_VisibleLineNumber, out visible_line_no_offset);
          if (line_no > -1)
          {
            // Each area type reads its own detail node list for the resolved line and takes the
            // entry at the offset; when the list has no entry there, the value is empty. Parts are
            // joined with single spaces, and the comment is appended only while comments are
            // shown.
            switch (info_area_obj.AreaTypeName)
            {
                case "AbsolutInfoOverlay":
                  List<ITEAbsolutInfoNode> nodes = m_TextViewCtrl.GetSymAbsDetailNodes(line_no);
                  if (nodes.Count > visible_line_no_offset)
                  {
                    ITEAbsolutInfoNode info_node = nodes[visible_line_no_offset];
                    if (info_node.Ident != null)
                    {
                      sb.Append(m_TextViewCtrl.GetDisplayName(info_node.Ident));
                      sb.Append(@" ");
                      // Only IOperand idents have an absolute address string; any other ident adds
                      // an empty part after the space.
                      sb.Append(info_node.Ident is IOperand ? ((IOperand)info_node.Ident).AbsDispString : string.Empty);
                      if (m_TextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                      {
                        sb.Append(@" ");
                        sb.Append(m_TextViewCtrl.GetComment(info_node.Ident));
                      }
                    }
                  }
                  break;
                case "DebugOverlay":
                  List<ITEDebugElement> debug_nodes = m_TextViewCtrl.DebugManager.GetDebugDetailNodes(line_no);
                  if (debug_nodes.Count > visible_line_no_offset)
                  {
                    ITEDebugElement debug_node = debug_nodes[visible_line_no_offset];

                    sb.Append(debug_node.DisplayName);

                    // The debug value is the name, the optional absolute value, the debug output
                    // string and the optional comment, in that order; this node list is not
                    // checked for a null Ident.
                    if (m_TextViewCtrl.AbsolutInfoMode)
                    {
                      sb.Append(@" ");
                      sb.Append(debug_node.AbsoluteDisplayValue);
                    }

                    sb.Append(@" ");
                    sb.Append(debug_node.DebugItem.OutputString);

                    if (m_TextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                    {
                      sb.Append(@" ");
                      sb.Append(m_TextViewCtrl.GetComment(debug_node.Ident));
                    }
                  }
                  break;
                case "CommentOverlay":
                  List<ITEAbsolutInfoNode> comment_nodes = m_TextViewCtrl.GetCommentDetailNodes(line_no);
                  if (comment_nodes.Count > visible_line_no_offset)
                  {
                    ITEAbsolutInfoNode comment_node = comment_nodes[visible_line_no_offset];
                    if (comment_node.Ident != null)
                    {
                      sb.Append(m_TextViewCtrl.GetDisplayName(comment_node.Ident));
                      sb.Append(@" ");
                      sb.Append(m_TextViewCtrl.GetComment(comment_node.Ident));
                    }
                  }
                  break;
            }
          }
        }
        return sb.ToString();
      }
      set
      {
        // Doing nothing because this object is read only.
      }
    }

    #endregion


    #region virtual methods

    /// <summary>
    /// This is the override point for subclasses to supply their own segment type;
    /// CreateInfoAreaSegmentObjects calls it once per column.
    /// </summary>
    protected virtual IECPLTextEditorInfoAreaSegmentAccObj CreateInfoAreaSegmentObject(AccessibleObject owner, IECPLTextEditor textViewCtrl, int visibleLineNumber, string segmentTypeName, int id)
    {
      return new IECPLTextEditorInfoAreaSegmentAccObj(owner, textViewCtrl, visibleLineNumber, segmentTypeName, id);
    }

    /// <summary>
    /// Each segment gets id childList.Count at the moment it is added, so ids equal list positions,
    /// which segment Navigate depends on. The absolute area yields 4 or 5 segments, the debug area
    /// 4 to 6, the comment area 4, and an unknown area type none.
    /// </summary>
    protected virtual void CreateInfoAreaSegmentObjects
    (
      ArrayList childList,
      AccessibleObject owner,
      IECPLTextEditor textViewCtrl,
      int visibleLineNumber
    )
    {

      // Parent is the owner given to this row's constructor, not the owner argument, which
      // GetChildList sets to this row.
      IECPLTextEditorInfoAreaAccObj info_area_obj = Parent as IECPLTextEditorInfoAreaAccObj;
      if (info_area_obj != null)
      {
          switch (info_area_obj.AreaTypeName)
          {
              case "AbsolutInfoOverlay":
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Indicator", childList.Count));
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Force", childList.Count));
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Name", childList.Count));
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Value", childList.Count));
                  if (textViewCtrl.CommentMode != ShowTagCommentsValues.None)
                    childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Comment", childList.Count));
                  break;
              case "DebugOverlay":
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Indicator", childList.Count));
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Force", childList.Count));
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Name", childList.Count));
                  if (textViewCtrl.AbsolutInfoMode)
                    childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Absolut", childList.Count));
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Value", childList.Count));
                  if (textViewCtrl.CommentMode != ShowTagCommentsValues.None)
                    childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Comment", childList.Count));
                  break;
              case "CommentOverlay":
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Indicator", childList.Count));
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Force", childList.Count));
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Name", childList.Count));
                  childList.Add(CreateInfoAreaSegmentObject(owner, textViewCtrl, visibleLineNumber, "Comment", childList.Count));
                  break;
          }
      }
    }
    #endregion
    #region helpers

    /// <summary>
    /// this is passed as the owner, so each segment's Parent is this row and its Parent.Parent is
    /// the info area.
    /// </summary>
    private ArrayList GetChildList()
    {
      ArrayList childList = new ArrayList();
      CreateInfoAreaSegmentObjects(childList, this, m_TextViewCtrl, m_VisibleLineNumber);
      return childList;
    }

    /// <summary>
    /// Maps a row to a line known to the tree plus an offset of detail rows below it. A row with a
    /// logical line is converted back to its visible line with offset 0. Otherwise the walk steps
    /// back one row at a time until a row has a logical line. Example: if row 5 has one and rows 6
    /// and 7 do not, row 7 returns 5 with offset 2, and Value reads detail node index 2. If the
    /// walk goes below 0 it returns -1, which callers treat as unresolved.
    /// </summary>
    private int GetRealVisibleLineNumber(int visibleLineNumber, out int visibleLineNumberOffset)
    {
      visibleLineNumberOffset = 0;

      int logicalLineNo = m_TextViewCtrl.ViewLogic.PLTree.GetLogicalLineNo(visibleLineNumber);
      if (logicalLineNo > -1)
      {
        return m_TextViewCtrl.ViewLogic.PLTree.GetVisibleLineNo(logicalLineNo);
      }

      int retVal = m_VisibleLineNumber;

      while (m_TextViewCtrl.ViewLogic.PLTree.GetLogicalLineNo(retVal) == -1 && retVal > -1)
      {
        retVal--;
        visibleLineNumberOffset++;
      }

      return retVal;
    }
    #endregion


    #region fields

    readonly AccessibleObject m_Owner;
    readonly IECPLTextEditor m_TextViewCtrl;
    readonly int m_VisibleLineNumber;
    readonly int m_ID;
    /// <summary>
    /// Null when the owner is not an info area or when no overlay's class name matches.
    /// </summary>
    readonly OverlayBase m_InfoOverlay;

    #endregion
  }


}
