/*
 * Draws a detail overlay for the caret line of a PL text view, with one row for each absolute-info
 * node of that line, split into force-icon, name, value and optional comment columns. The
 * constructor creates the four columns, and InitDrawSettings picks the text color. Draw first
 * recomputes column positions with CalculateColumnsWidth, then collects one background rectangle
 * per row and column, fills them, and finally draws each row's icon and texts. Column geometry
 * lives in the shared column dictionary and is rebuilt on every Draw, so widths follow the current
 * overlay width, splitters and comment mode.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
  using System.Collections.Generic;
  using System.Drawing;
  using Siemens.Automation.CommonServices.TextEditor;
  using Siemens.Automation.CommonServices.TextEditor.View;
  using Siemens.Automation.UI.Win32;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
  using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
  using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

  internal class AbsolutInfoDetailsOverlay : InfoDetailsOverlayBase
  {
    private readonly IPLITree m_TreeObject;
    /// <summary>
    /// Keyed by column name; all four keys are added in the constructor, and every other method
    /// looks them up by indexer, so a missing key would throw.
    /// </summary>
    private readonly Dictionary<string, InfoOverlayColumn> m_InfoOverlayColumns = new Dictionary<string, InfoOverlayColumn>();
    /// <summary>
    /// Text color for every cell, set in InitDrawSettings; until that runs it holds the default
    /// Color value.
    /// </summary>
    private Color m_InfoActiveForeColor;

    internal AbsolutInfoDetailsOverlay(IPLITextView textViewCtrl, AbsolutInfoOverlay absolutInfoOverlay) : base(textViewCtrl)
    {
      this.m_TreeObject = textViewCtrl.ViewLogic.PLTree;
      Color backcolor = textViewCtrl.DrawSettings.DetailsOverlayBackColor;
      this.m_InfoOverlayColumns.Add("Force", new InfoOverlayColumn { BackColor = backcolor });
      this.m_InfoOverlayColumns.Add("Name", new InfoOverlayColumn { BackColor = backcolor });
      this.m_InfoOverlayColumns.Add("Value", new InfoOverlayColumn { BackColor = backcolor });
      this.m_InfoOverlayColumns.Add("Comment", new InfoOverlayColumn { BackColor = backcolor });
      this.InfoOverlay = absolutInfoOverlay;
    }

    public override void InitDrawSettings()
    {
      base.InitDrawSettings();
      IECPLTextEditorDrawSettings drawSettings = this.TextViewCtrl.DrawSettings as IECPLTextEditorDrawSettings;
      // Falls back to black when the draw settings are not the IECPLTextEditorDrawSettings type,
      // or when that property is null.
      this.m_InfoActiveForeColor = drawSettings?.InfoActiveForeColor ?? Color.FromArgb(0, 0, 0);
    }

    public override void Draw(Graphics grfx)
    {
      // Rectangles from the previous paint are dropped so rows do not pile up across Draw calls.
      this.m_InfoOverlayColumns["Force"].ColumnRectangles.Clear();
      this.m_InfoOverlayColumns["Name"].ColumnRectangles.Clear();
      this.m_InfoOverlayColumns["Value"].ColumnRectangles.Clear();
      this.m_InfoOverlayColumns["Comment"].ColumnRectangles.Clear();

      this.CalculateColumnsWidth();
      // Rows are drawn only when the caret line has a visible node; otherwise the overlay paints
      // nothing beyond what the base class does.
      var isFirstOfLine = this.m_TreeObject.FirstVisibleNodeOfLine(this.TextViewCtrl.CaretPositionRC.Y) != null;
      if (isFirstOfLine)
      {
        var absDetailNodes = IECPLTextViewCtrl.GetSymAbsDetailNodes(this.TextViewCtrl.CaretPositionRC.Y);
        for (var i = 0; i < absDetailNodes.Count; i++)
        {
          this.FillBackgroundRectangles(i * this.TextViewCtrl.LineHeightTotalPX);
        }
        // All four columns share one fill color: the Force column's back color, or the active
        // cursor line color when that line is highlighted.
        var columnBackColor = this.m_InfoOverlayColumns["Force"].BackColor;
        if (this.TextViewCtrl.HasActiveCursorLine) { columnBackColor = this.TextViewCtrl.ActiveCursorLineColor; }
        Renderer.FillRectangles(grfx, columnBackColor, this.m_InfoOverlayColumns["Force"].ColumnRectangles);
        Renderer.FillRectangles(grfx, columnBackColor, this.m_InfoOverlayColumns["Name"].ColumnRectangles);
        Renderer.FillRectangles(grfx, columnBackColor, this.m_InfoOverlayColumns["Value"].ColumnRectangles);
        Renderer.FillRectangles(grfx, columnBackColor, this.m_InfoOverlayColumns["Comment"].ColumnRectangles);

        for (var i = 0; i < absDetailNodes.Count; i++)
        {
          this.DrawLineContent(grfx, i, absDetailNodes[i]);
        }
      }
    }

    private void DrawLineContent(Graphics grfx, int lineNo, ITEAbsolutInfoNode drawNode)
    {
      if (this.Font == null || drawNode == null) { return; }
      var top = lineNo * this.TextViewCtrl.LineHeightTotalPX;
      var imageTop = top + (this.TextViewCtrl.LineHeightTotalPX - this.TextViewCtrl.LineHeightPX) / 2;

      if (drawNode.Ident == null) { return; }
      var usedFont = this.Font;
      // The node under the caret is drawn bold; the new font is disposed at the end of this
      // method, and both earlier returns happen before it is created.
      if ((object)drawNode == (object)this.TextViewCtrl.CaretHandler.CaretRangeNode.Node)
      {
        usedFont = new Font(this.Font, FontStyle.Bold);
      }
      var color = this.m_InfoActiveForeColor;
      var displayName = IECPLTextViewCtrl.GetDisplayName(drawNode.Ident);
      // Only operands have an absolute display string; other idents leave the value cell empty.
      var dispString = drawNode.Ident is IOperand ? ((IOperand)drawNode.Ident).AbsDispString : string.Empty;

      // draw forceIcon
      if (drawNode.Ident is ISimaticStorage marked)
      {
        var forceIconType = ForceIconTypeEvaluator.GetForceIconType(((IDebugMark)marked).MarkFlag, marked);
        // No icon is drawn when the evaluator returns NONE, so the Force cell stays blank.
        if (forceIconType != OverlayIcons.NONE)
        {
          var icon = OverlayIcon(forceIconType);
          Renderer.DrawIcon(grfx, icon,
            new Rectangle(this.m_InfoOverlayColumns["Force"].Left, imageTop, this.m_InfoOverlayColumns["Force"].Width,
              this.m_InfoOverlayColumns["Force"].Height));
        }
      }

      // The line spacing also serves as horizontal padding on both sides of each text cell.
      var contentSpace = this.TextViewCtrl.LineHeightTotalPX - this.TextViewCtrl.LineHeightPX;
      var lineNamePlaceholder = displayName;
      // The name cell spans the full row height, while value and comment cells use only
      // LineHeightPX, so their vertical placement differs from the name.
      Renderer.TextOut(grfx, lineNamePlaceholder, usedFont,
        new Rectangle(this.m_InfoOverlayColumns["Name"].Left + contentSpace, top, this.m_InfoOverlayColumns["Name"].Width - contentSpace * 2, this.TextViewCtrl.LineHeightTotalPX), color,
        Gdi32.DrawTextFormatFlags.DT_NOPREFIX | Gdi32.DrawTextFormatFlags.DT_END_ELLIPSIS);

      var lineValuePlaceholder = dispString;
      Renderer.TextOut(grfx, lineValuePlaceholder, usedFont,
        new Rectangle(this.m_InfoOverlayColumns["Value"].Left + contentSpace, top, this.m_InfoOverlayColumns["Value"].Width - contentSpace * 2, this.TextViewCtrl.LineHeightPX), color,
        Gdi32.DrawTextFormatFlags.DT_CENTER | Gdi32.DrawTextFormatFlags.DT_NOPREFIX | Gdi32.DrawTextFormatFlags.DT_END_ELLIPSIS);

      if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.never)
      {
        var lineCommentPlaceholder = IECPLTextViewCtrl.GetComment(drawNode.Ident);
        Renderer.TextOut(grfx, lineCommentPlaceholder, usedFont,
          new Rectangle(this.m_InfoOverlayColumns["Comment"].Left + contentSpace, top, this.m_InfoOverlayColumns["Comment"].Width - contentSpace * 2, this.TextViewCtrl.LineHeightPX), color,
          Gdi32.DrawTextFormatFlags.DT_NOPREFIX | Gdi32.DrawTextFormatFlags.DT_END_ELLIPSIS);
      }
      if (!ReferenceEquals(usedFont, this.Font)) { usedFont.Dispose(); }
    }

    protected void CalculateColumnsWidth()
    {
      var contentSpace = this.TextViewCtrl.LineHeightTotalPX - this.TextViewCtrl.LineHeightPX;
      // Counts the text columns in the split: name and value, plus comment when shown; the force
      // column has a fixed width and is not counted.
      var columns = 2; // force, name etc.
      if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.never) { columns++; }

      var maxWidth = this.WidthPX - this.PaddingLeftPX - this.PaddingRightPX;
      var availableWidth = maxWidth - this.TextViewCtrl.LineHeightPX - (contentSpace * (columns + 1));
      var nextLeft = 0;
      var newWidth = this.TextViewCtrl.LineHeightPX;

      this.m_InfoOverlayColumns["Force"].Left = nextLeft;
      this.m_InfoOverlayColumns["Force"].Height = this.TextViewCtrl.LineHeightPX;
      this.m_InfoOverlayColumns["Force"].Width = newWidth;

      nextLeft += (newWidth + contentSpace);
      // A positive first splitter fixes the name width; otherwise name takes 3/(1 + 2*columns) of
      // availableWidth, for example 568 * 3 / 7 = 243, placed at left 20.
      newWidth = this.GetSplitterPX(0) > 0 ? this.GetSplitterPX(0) - nextLeft - contentSpace : (int)(availableWidth * 3.0 / (1 + (columns * 2)));
      this.m_InfoOverlayColumns["Name"].Left = nextLeft;
      this.m_InfoOverlayColumns["Name"].Height = this.TextViewCtrl.LineHeightPX;
      this.m_InfoOverlayColumns["Name"].Width = newWidth;

      nextLeft += (newWidth + contentSpace);
      // With comments the value column takes a splitter-based width or half of what remains, for
      // example (600 - 267) / 2 = 166; without comments it fills up to maxWidth.
      newWidth = IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.never
        ? this.GetSplitterPX(1) > 0 ? this.GetSplitterPX(1) - nextLeft - contentSpace : (maxWidth - nextLeft) / (columns - 1) : maxWidth - nextLeft;
      this.m_InfoOverlayColumns["Value"].Left = nextLeft;
      this.m_InfoOverlayColumns["Value"].Height = this.TextViewCtrl.LineHeightPX;
      this.m_InfoOverlayColumns["Value"].Width = newWidth;

      if (IECPLTextViewCtrl.CommentMode != ShowTagCommentsValues.never)
      {
        nextLeft += (newWidth + contentSpace);
        // The comment column takes whatever width is left, for example 600 - 437 = 163.
        newWidth = maxWidth - nextLeft;
        this.m_InfoOverlayColumns["Comment"].Left = nextLeft;
        this.m_InfoOverlayColumns["Comment"].Height = this.TextViewCtrl.LineHeightPX;
        this.m_InfoOverlayColumns["Comment"].Width = newWidth;
      }
      else
      {
        // A hidden comment column is zeroed so its background rectangles have no area and nothing
        // is filled there.
        this.m_InfoOverlayColumns["Comment"].Left = 0;
        this.m_InfoOverlayColumns["Comment"].Height = 0;
        this.m_InfoOverlayColumns["Comment"].Width = 0;
      }
    }

    private void FillBackgroundRectangles(int top)
    {
      // Applies the same vertical centering as imageTop, so backgrounds line up with the force
      // icons.
      top += (this.TextViewCtrl.LineHeightTotalPX - this.TextViewCtrl.LineHeightPX) / 2;
      this.m_InfoOverlayColumns["Force"].ColumnRectangles.Add(new Rectangle(this.m_InfoOverlayColumns["Force"].Left, top, this.m_InfoOverlayColumns["Force"].Width, this.m_InfoOverlayColumns["Force"].Height));
      this.m_InfoOverlayColumns["Name"].ColumnRectangles.Add(new Rectangle(this.m_InfoOverlayColumns["Name"].Left, top, this.m_InfoOverlayColumns["Name"].Width, this.m_InfoOverlayColumns["Name"].Height));
      this.m_InfoOverlayColumns["Value"].ColumnRectangles.Add(new Rectangle(this.m_InfoOverlayColumns["Value"].Left, top, this.m_InfoOverlayColumns["Value"].Width, this.m_InfoOverlayColumns["Value"].Height));
      this.m_InfoOverlayColumns["Comment"].ColumnRectangles.Add(new Rectangle(this.m_InfoOverlayColumns["Comment"].Left, top, this.m_InfoOverlayColumns["Comment"].Width, this.m_InfoOverlayColumns["Comment"].Height));
    }
  }
}
