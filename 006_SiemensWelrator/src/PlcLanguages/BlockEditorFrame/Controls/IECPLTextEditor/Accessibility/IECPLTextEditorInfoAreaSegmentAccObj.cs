/*
 * Exposes one column cell of an info area row to accessibility clients as a leaf Cell object. Its
 * parent is the row object and its grandparent is the info area, whose AreaTypeName chooses both
 * the column layout and the detail node list that supplies the text. Bounds places the cell from
 * the editor's line heights and the info overlay's splitter positions. Value returns only this
 * column's text for the row's detail node, and State marks the first row of a multi-node line as
 * expanded or collapsed. The row resolution helper maps a detail row back to its owning line plus
 * an offset, in the same way as the row object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.CommonServices;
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
  public class IECPLTextEditorInfoAreaSegmentAccObj : AbstractIECPLTextEditorInfoSegmentAccObj
  {
    #region methods

    /// <summary>
    /// owner is the row object. id is the cell's position in that row's child list and is reused in
    /// the name and in Navigate. The editor, the row number and the segment type name are read back
    /// later through the inherited TextViewCtrl, VisibleLineNumber and SegmentTypeName.
    /// </summary>
    public IECPLTextEditorInfoAreaSegmentAccObj
      (
        AccessibleObject owner,
        IECPLTextEditor  textViewCtrl,
        int              visibleLineNumber,
        string           segmentTypeName,
        int              id
        )
      : base(textViewCtrl, visibleLineNumber, segmentTypeName)
    {
      if (owner == null)
        throw new ArgumentNullException("owner");
      m_Owner = owner;
      m_ID    = id;
      m_Name  = c_InfoSegmentName + m_ID.ToString(CultureInfo.CurrentCulture);
      // The overlay is found through owner.Parent, the info area, because the owner is the row. A
      // class-name match picks the first overlay; otherwise the field stays null.
      IECPLTextEditorInfoAreaAccObj info_area_obj = m_Owner.Parent as IECPLTextEditorInfoAreaAccObj;
      if (info_area_obj != null)
      {
        m_InfoOverlay = null;
        var overlays = TextViewCtrl.OverlayManager.GetAllOverlays();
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

    #region acc object members implementation

    public override Rectangle Bounds
    {
      get
      {
        Rectangle rc = Rectangle.Empty;
        int visible_line_no_offset;
        int line_no = GetRealVisibleLineNumber(VisibleLineNumber, out visible_line_no_offset);
        if (line_no > -1)
        {
          IECPLTextEditorInfoAreaAccObj info_area_obj = Parent.Parent as IECPLTextEditorInfoAreaAccObj;
          // The casts below need an InfoOverlayBase for its splitter positions, so any other
          // overlay leaves the cell empty.
          if (info_area_obj != null && m_InfoOverlay != null && m_InfoOverlay is InfoOverlayBase)
          {
            // padding_text is the spacing between rows: the total line height minus the text
            // height. Example: total 20 and text 16 give 4.
            int padding_text       = TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
            int segment_offset_x   = -1;
            int segment_width      = -1;

            // The first three columns have fixed positions in every area type. Indicator is a
            // square of text height at x 0. Force starts one square plus spacing later and is
            // narrowed by the spacing. Name starts after two such steps and ends the spacing
            // before splitter 0. With text height 16, spacing 4 and splitter 0 at 200, this gives
            // Indicator x 0 width 16, Force x 20 width 12, and Name x 40 width 156.
            if (SegmentTypeName == "Indicator" ||
                SegmentTypeName == "Force"     ||
                SegmentTypeName == "Name")
            {
              if (SegmentTypeName == "Indicator")
              {
                segment_offset_x = 0;
                segment_width = TextViewCtrl.LineHeightPX;
              }
              else if (SegmentTypeName == "Force")
              {
                segment_offset_x = TextViewCtrl.LineHeightPX + padding_text;
                segment_width = TextViewCtrl.LineHeightPX - padding_text;
              }
              else if (SegmentTypeName == "Name")
              {
                segment_offset_x = (TextViewCtrl.LineHeightPX + padding_text) * 2;
                segment_width = ((InfoOverlayBase)m_InfoOverlay).GetSplitterPX(0) - padding_text - segment_offset_x;
              }
            }

            // The later columns are bounded by splitters. A column starts at its splitter and ends
            // the spacing before the next splitter, or before the overlay's right padding when it
            // is the last column shown. A column switched off by its mode keeps -1 and gets no
            // rectangle.
            switch (info_area_obj.AreaTypeName)
            {
                case "AbsolutInfoOverlay":
                  if (SegmentTypeName == "Value")
                  {
                    segment_offset_x = ((InfoOverlayBase)m_InfoOverlay).GetSplitterPX(0);
                    if (TextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                      segment_width = ((InfoOverlayBase)m_InfoOverlay).GetSplitterPX(1) - padding_text - segment_offset_x;
                    else
                      segment_width = m_InfoOverlay.WidthPX - m_InfoOverlay.PaddingRightPX - padding_text - segment_offset_x;
                  }
                  else if (SegmentTypeName == "Comment" && TextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                  {
                    segment_offset_x = ((InfoOverlayBase)m_InfoOverlay).GetSplitterPX(1);
                    segment_width = m_InfoOverlay.WidthPX - m_InfoOverlay.PaddingRightPX - padding_text - segment_offset_x;
                  }
                  break;
                case "DebugOverlay":
                  // In the debug area, splitter 0 starts the absolute column and splitter 1 starts
                  // the value column; splitter 2 is used only while comments are shown.
                  if (SegmentTypeName == "Absolut" && TextViewCtrl.AbsolutInfoMode)
                  {
                    segment_offset_x = ((InfoOverlayBase)m_InfoOverlay).GetSplitterPX(0);
                    segment_width    = ((InfoOverlayBase)m_InfoOverlay).GetSplitterPX(1) - padding_text - segment_offset_x;
                  }
                  else if (SegmentTypeName == "Value")
                  {
                    segment_offset_x = ((InfoOverlayBase)m_InfoOverlay).GetSplitterPX(1);
                    if (TextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                      segment_width = ((InfoOverlayBase)m_InfoOverlay).GetSplitterPX(2) - padding_text - segment_offset_x;
                    else
                      segment_width = m_InfoOverlay.WidthPX - m_InfoOverlay.PaddingRightPX - padding_text - segment_offset_x;
                  }
                  else if (SegmentTypeName == "Comment" && TextViewCtrl.CommentMode != ShowTagCommentsValues.None)
                  {
                    segment_offset_x = ((InfoOverlayBase)m_InfoOverlay).GetSplitterPX(2);
                    segment_width = m_InfoOverlay.WidthPX - m_InfoOverlay.PaddingRightPX - padding_text - segment_offset_x;
                  }
                  break;
                case "CommentOverlay":
                  if (SegmentTypeName == "Comment")
                  {
                    segment_offset_x = ((InfoOverlayBase)m_InfoOverlay).GetSplitterPX(0);
                    segment_width = m_InfoOverlay.WidthPX - m_InfoOverlay.PaddingRightPX - padding_text - segment_offset_x;
                  }
                  break;
            }

            // A cell whose type matched no branch, such as Absolut outside the debug area, keeps
            // -1 and returns Rectangle.Empty.
            if (segment_offset_x > -1 && segment_width > -1)
            {
              // Offsets are relative to the row's bounds, which already include the overlay's left
              // padding. The cell is one text height tall and is moved down by half the spacing,
              // so with spacing 4 it sits 2 pixels below the top of the row.
              Rectangle parent_rc = Parent.Bounds;
              rc.X = parent_rc.X + segment_offset_x;
              rc.Y = parent_rc.Y + (padding_text / 2);
              rc.Width = segment_width;
              rc.Height = TextViewCtrl.LineHeightPX;
            }
          }
        }

        return rc;
      }
    }

    public override string Description
    {
      get
      {
        AccessibilityDescriptionWriter description_writer = new AccessibilityDescriptionWriter(c_InfoSegmentHeader);
        // Falls back to an empty area name when the grandparent is not an info area; that name
        // chooses the colours written into the description.
        string parent_area_type_name = (Parent.Parent as IECPLTextEditorInfoAreaAccObj)?.AreaTypeName ?? string.Empty;
        description_writer.AppendDescriptionAttribute("BgColor"  , DetermineBackColor(parent_area_type_name));
        description_writer.AppendDescriptionAttribute("TextColor" , DetermineTextColor(parent_area_type_name));
        return description_writer.ToString();
      }
    }

    /// <summary>
    /// Cells are leaves; the row object is the deepest container that has children.
    /// </summary>
    public override int GetChildCount()
    {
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
      AccessibleObject res = null;
      switch (navdir)
      {
        // Only sibling movement is supported. The row's GetChild returns null past either end, so
        // Next on the last cell gives null.
        case AccessibleNavigation.Next:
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
        return AccessibleRole.Cell;
      }
    }

    public override AccessibleStates State
    {
      get
      {
        AccessibleStates info_area_segment_obj_state = AccessibleStates.None;
        int visible_line_no_offset;
        // Unlike the row, an unresolved cell reports Invisible. Every cell on the caret's line is
        // Focused, and every resolved cell is Focusable.
        int line_no = GetRealVisibleLineNumber(VisibleLineNumber, out visible_line_no_offset);
        if (line_no > -1)
        {
          info_area_segment_obj_state |= AbstractEditorAccObj.GetOffscreenState(TextViewCtrl, this);
          if (TextViewCtrl.CaretHandler.CaretPositionRC.Y == line_no)
            info_area_segment_obj_state |= AccessibleStates.Focused;
          info_area_segment_obj_state |= AccessibleStates.Focusable;
          // Only the Indicator cell on a line's first row carries an expand state, and only when
          // the line has more than one detail node. It is Expanded when the first visible node of
          // the line has HasGap set, and Collapsed otherwise. Example: two absolute detail nodes
          // with HasGap false give Collapsed.
          if (SegmentTypeName == "Indicator" && visible_line_no_offset == 0)
          {
            IECPLTextEditorInfoAreaAccObj info_area_obj = Parent.Parent as IECPLTextEditorInfoAreaAccObj;
            if (info_area_obj != null)
            {
              switch (info_area_obj.AreaTypeName)
              {
                  case "AbsolutInfoOverlay":
                    List<ITEAbsolutInfoNode> nodes = TextViewCtrl.GetSymAbsDetailNodes(line_no);
                    if (nodes.Count > 1)
                    {
                      IPLINode node = TextViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(line_no);
                      if (node != null && node.HasGap)
                        info_area_segment_obj_state |= AccessibleStates.Expanded;
                      else
                        info_area_segment_obj_state |= AccessibleStates.Collapsed;
                    }
                    break;
                  case "DebugOverlay":
                    List<ITEDebugElement> debug_nodes = TextViewCtrl.DebugManager.GetDebugDetailNodes(line_no);
                    if (debug_nodes.Count > 1)
                    {
                      IPLINode node = TextViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(line_no);
                      if (node != null && node.HasGap)
                        info_area_segment_obj_state |= AccessibleStates.Expanded;
                      else
                        info_area_segment_obj_state |= AccessibleStates.Collapsed;
                    }
                    break;
                  case "CommentOverlay":
                    List<ITEAbsolutInfoNode> comment_nodes = TextViewCtrl.GetCommentDetailNodes(line_no);
                    if (comment_nodes.Count > 1)
                    {
                      IPLINode node = TextViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(line_no);
                      if (node != null && node.HasGap)
                        info_area_segment_obj_state |= AccessibleStates.Expanded;
                      else
                        info_area_segment_obj_state |= AccessibleStates.Collapsed;
                    }
                    break;
              }
            }
          }

        }
        else
          info_area_segment_obj_state |= AccessibleStates.Invisible;
        return info_area_segment_obj_state;
      }
    }

    public override string Value
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        IECPLTextEditorInfoAreaAccObj info_area_obj = Parent.Parent as IECPLTextEditorInfoAreaAccObj;
        if (info_area_obj != null)
        {
          int visible_line_no_offset;
          int line_no = GetRealVisibleLineNumber(VisibleLineNumber, out visible_line_no_offset);
          if (line_no > -1)
          {

            // Each area reads its own detail list, takes the entry at the row offset, and returns
            // only this column's part. Indicator and Force carry no text, and a missing entry
            // gives an empty string.
            switch (info_area_obj.AreaTypeName)
            {
                case "AbsolutInfoOverlay":
                  List<ITEAbsolutInfoNode> nodes = TextViewCtrl.GetSymAbsDetailNodes(line_no);
                  if (nodes.Count > visible_line_no_offset)
                  {
                    ITEAbsolutInfoNode info_node = nodes[visible_line_no_offset];
                    if (info_node.Ident != null)
                    {
                      switch (SegmentTypeName)
                      {
                          case "Indicator":
                          case "Force":
                            break;
                          case "Name":
                            sb.Append(TextViewCtrl.GetDisplayName(info_node.Ident));
                            break;
                          case "Value":
                            // An ident that is not an IOperand has no absolute address string, so
                            // the value cell is empty.
                            sb.Append(info_node.Ident is IOperand ? ((IOperand)info_node.Ident).AbsDispString : string.Empty);
                            break;
                          case "Comment":
                            sb.Append(TextViewCtrl.GetComment(info_node.Ident));
                            break;
                      }
                    }
                  }
                  break;
                case "DebugOverlay":
                  List<ITEDebugElement> debug_nodes = TextViewCtrl.DebugManager.GetDebugDetailNodes(line_no);
                  if (debug_nodes.Count > visible_line_no_offset)
                  {
                    ITEDebugElement debug_node = debug_nodes[visible_line_no_offset];

                    switch (SegmentTypeName)
                    {
                        case "Indicator":
                        case "Force":
                          break;
                        case "Name":
                          sb.Append(debug_node.DisplayName);
                          break;
                        case "Absolut":
                          // Absolut has text only while absolute info is shown, which matches the
                          // columns the row creates.
                          if (TextViewCtrl.AbsolutInfoMode)
                            sb.Append(debug_node.AbsoluteDisplayValue);
                          break;
                        case "Value":
                          sb.Append(debug_node.DebugItem.OutputString);
                          break;
                        case "Comment":
                          sb.Append(TextViewCtrl.GetComment(debug_node.Ident));
                          break;
                    }
                  }
                  break;
                case "CommentOverlay":
                  List<ITEAbsolutInfoNode> comment_nodes = TextViewCtrl.GetCommentDetailNodes(line_no);
                  if (comment_nodes.Count > visible_line_no_offset)
                  {
                    ITEAbsolutInfoNode comment_node = comment_nodes[visible_line_no_offset];
                    if (comment_node.Ident != null)
                    {
                      switch (SegmentTypeName)
                      {
                          case "Indicator":
                          case "Force":
                            break;
                          case "Name":
                            // The comment area's Name cell uses the ident's own Display(), whereas
                            // the other areas use the editor's GetDisplayName.
                            sb.Append(comment_node.Ident.Display());
                            break;
                          case "Comment":
                            sb.Append(TextViewCtrl.GetComment(comment_node.Ident));
                            break;
                      }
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

    #endregion

    #region helpers

    /// <summary>
    /// This is the same mapping as in the row object. A row with a logical line converts back with
    /// offset 0. Otherwise the helper walks back, counting detail rows, to the nearest row that has
    /// a logical line, and returns -1 if it passes below 0. Example: with rows 6 and 7 lacking
    /// logical lines under row 5, row 7 gives 5 with offset 2, and that offset indexes the detail
    /// node list.
    /// </summary>
    private int GetRealVisibleLineNumber(int visibleLineNumber, out int visibleLineNumberOffset)
    {
      visibleLineNumberOffset = 0;

      int logicalLineNo = TextViewCtrl.ViewLogic.PLTree.GetLogicalLineNo(visibleLineNumber);
      if (logicalLineNo > -1)
      {
        return TextViewCtrl.ViewLogic.PLTree.GetVisibleLineNo(logicalLineNo);
      }

      int retVal = VisibleLineNumber;

      while (TextViewCtrl.ViewLogic.PLTree.GetLogicalLineNo(retVal) == -1 && retVal > -1)
      {
        retVal--;
        visibleLineNumberOffset++;
      }

      return retVal;
    }

    #endregion


    #region fields

    readonly AccessibleObject m_Owner;
    /// <summary>
    /// Null when the row's parent is not an info area or when no overlay class name matches; Bounds
    /// then stays empty.
    /// </summary>
    readonly OverlayBase      m_InfoOverlay;
    readonly int              m_ID;
    /// <summary>
    /// Built once in the constructor from the prefix and the id; for example, id 2 gives
    /// "InfoSegment 2".
    /// </summary>
    readonly string           m_Name;
    const string c_InfoSegmentHeader = "#AD.IEC:InfoSegmentObject";
    const string c_InfoSegmentName   = "InfoSegment ";

    #endregion
  }
}
