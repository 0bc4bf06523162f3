/*
 * Provides merge support for a two-sided compare of text views. GetMergeModeLines sorts each
 * visible line by whether it and its neighbours differ, so that merge markers can be drawn. Merge
 * copies the changed section at a clicked line from that view into the other one with an Insert
 * command. Merge first measures the section height, then finds node ranges in both views, and then
 * clears compare status and gaps before it inserts. The read-only state comes from the open-mode
 * provider at construction and is recomputed on every OpenModeChanged event until Dispose
 * unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.ViewLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using CompareStatus = Siemens.Automation.CommonServices.TextEditor.Compare.CompareStatus;
using OpenMode = Siemens.Welrator.PlcLanguages.BlockLogic.OpenMode;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Compare
{
  public class IECPLMergeSupport : IPLIMergeSupport, IDisposable
  {
    #region Fields
    private bool                 m_Disposed       = false;
    private readonly MergeMode   m_CompareMode;
    private readonly bool        m_IsOnline;
    /// <summary>
    /// True when there is no open-mode provider, when the open mode is not Edit, or when the ACP
    /// read-only flag was passed in.
    /// </summary>
    private bool                 m_IsReadOnly;
    private PLITextView          m_SourceControl;
    private PLITextView          m_TargetControl;
    private IOpenModeProvider    m_OpenModeProvider;

    private const string CmdIDApplicationRefresh = "Application.Refresh";
    private readonly bool        m_IsAcpReadOnly;
    #endregion

    #region Constructor
    /// <summary>
    /// Throws for a null source or target view. A null provider is allowed, but the instance then
    /// stays read-only for its whole lifetime.
    /// </summary>
    public IECPLMergeSupport(MergeMode compareMode, PLITextView sourceControl, PLITextView targetControl, IOpenModeProvider  openModeProvider, bool isOnline, bool isAcpReadOnly)
    {
      if (sourceControl == null)
      {
        throw new ArgumentNullException("sourceControl");
      }
      if (targetControl == null)
      {
        throw new ArgumentNullException("targetControl");
      }

      m_CompareMode = compareMode;
      m_SourceControl = sourceControl;
      m_TargetControl = targetControl;
      m_IsOnline = isOnline;
      m_OpenModeProvider = openModeProvider;
      if (m_OpenModeProvider != null)
      {
        m_OpenModeProvider.OpenModeChanged += OpenModeChanged;
      }
      m_IsAcpReadOnly = isAcpReadOnly;

      m_IsReadOnly = (m_OpenModeProvider == null ||
        m_OpenModeProvider.GetOpenMode().State != OpenMode.Edit ||
        m_IsAcpReadOnly);
    }
    #endregion

    #region Properties
    public MergeMode MergeMode
    {
      get { return m_CompareMode; }
    }

    public bool IsOnline
    {
      get { return m_IsOnline; }
    }

    public bool IsReadOnly
    {
      get { return m_IsReadOnly; }
    }
    #endregion

    #region Methods
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public Dictionary<int, MergeModeLine> GetMergeModeLines(IPLITextView textViewCtrl, int firstVisibleLineNumber, int count)
    {
      var lines = new Dictionary<int, MergeModeLine>();

      if (textViewCtrl == null || textViewCtrl.MergeSupport == null || textViewCtrl.ViewLogic.PLTree == null || !textViewCtrl.CompareMode)
      {
        return lines;
      }

      int maxVisibleLines = textViewCtrl.ViewLogic.PLTree.MaxVisibleLines;

      // Determine whether the lines have changes or not.
      bool[] hasChanges = new bool[count];
      for (int i = 0; i < count; i++)
      {
        // Lines beyond the tree's last visible line keep false, so they read as unchanged.
        if (i < (maxVisibleLines - firstVisibleLineNumber))
        {
          IPLINode node = textViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(firstVisibleLineNumber + i);
          hasChanges[i] = (node == null || node.LineStatus != CompareStatus.Unchanged);
        }
      }

      // Determine the neighbor lines.
      bool prevLineHasChanges = false;
      bool nextLineHasChanges = false;
      // The lines just outside the window are checked as well, so that markers at the window's
      // edges join up with sections that continue off screen.
      if (firstVisibleLineNumber > 0)
      {
        IPLINode node = textViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(firstVisibleLineNumber - 1);
        prevLineHasChanges = (node == null || node.LineStatus != CompareStatus.Unchanged);
      }
      if (count < (maxVisibleLines - firstVisibleLineNumber))
      {
        IPLINode node = textViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(firstVisibleLineNumber + count);
        nextLineHasChanges = (node == null || node.LineStatus != CompareStatus.Unchanged);
      }

      for (int i = 0; i < count; i++)
      {
        if (hasChanges[i])
        {
          bool prevLine;
          bool nextLine;
          if (i == 0)
          {
            prevLine = prevLineHasChanges;
          }
          else
          {
            prevLine = hasChanges[i - 1];
          }

          if (i == (count - 1))
          {
            nextLine = nextLineHasChanges;
          }
          else
          {
            nextLine = hasChanges[i + 1];
          }

          if (prevLine && nextLine)
          {
            lines[firstVisibleLineNumber + i] = MergeModeLine.TwoWayMerge;
          }
          else if (prevLine)
          {
            lines[firstVisibleLineNumber + i] = MergeModeLine.BottomWayMerge;
          }
          else if (nextLine)
          {
            lines[firstVisibleLineNumber + i] = MergeModeLine.TopWayMerge;
          }
          else
          {
            lines[firstVisibleLineNumber + i] = MergeModeLine.OneWayMerge;
          }
        }
        else
        {
          lines[firstVisibleLineNumber + i] = MergeModeLine.NoMerge;
        }
      }

      return lines;
    }

    /// <summary>
    /// Copies the changed section that starts at visibleLineNumber from the clicked view into the
    /// other view. Any view other than m_SourceControl is treated as the clicked side, which
    /// reverses the direction. The same visible line number and section height are used to look up
    /// the ranges in both views. The method returns silently when there is nothing to merge or an
    /// anchor node is missing.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Siemens.Automation.CommonServices.ICommandProcessor.Execute(Siemens.Automation.CommonServices.ICommand)")]
    public void Merge(IPLITextView textViewCtrl, int visibleLineNumber)
    {
      if (textViewCtrl == null || visibleLineNumber < 0)
      {
        return;  // Given parameters are not valid.
      }

      PLITextView sourceTextViewCtrl;
      PLITextView targetTextViewCtrl;
      if (textViewCtrl == m_SourceControl)
      {
        sourceTextViewCtrl = m_SourceControl;
        targetTextViewCtrl = m_TargetControl;
      }
      else
      {
        sourceTextViewCtrl = m_TargetControl;
        targetTextViewCtrl = m_SourceControl;
      }

      int height = GetMergeSectionHeight(textViewCtrl, visibleLineNumber);
      ChangeRange sourceMergeRange = GetMergeChangeRange(sourceTextViewCtrl, visibleLineNumber, height);
      ChangeRange targetMergeRange = GetMergeChangeRange(targetTextViewCtrl, visibleLineNumber, height);
      if (sourceMergeRange == null && targetMergeRange == null)
      {
        return;  // No compare changes to merge.
      }

      // The clicked side holds only gap lines there, so the text to insert is empty. The target
      // range is widened by one edit node backwards, or forwards when the previous node is the
      // root, and then replaced.
      if (sourceMergeRange == null)
      {
        // No text for inserting and just syncing the gaps. Get a range section for syncing the gaps.
        IPLINode node = targetMergeRange.StartNode.PrevEditNode();
        if (node == null)
        {
          return;
        }

        if (node.IsRoot)
        {
          IPLINode end = targetMergeRange.EndNode.NextEditNode();
          targetMergeRange = new ChangeRange(targetMergeRange.StartNode, end, ChangeNodeGranularity.Line);
        }
        else
        {
          targetMergeRange = new ChangeRange(node, targetMergeRange.EndNode, ChangeNodeGranularity.Line);
        }
      }
      // The other side holds only gaps, so the target range collapses to a single anchor node. If
      // the mapped target line is at or before the clicked line, the anchor is that line's last
      // node and the source range is extended one node backwards. Otherwise the anchor is the
      // line's first node and the source range is extended one node forwards, so the anchor's text
      // is part of the inserted text.
      if (targetMergeRange == null)
      {
        // No place (gap) in target to modify. Has to be last gap.
        int targetVisibleLineNumber = targetTextViewCtrl.ViewLogic.PLTree.GetActiveVisibleLine(visibleLineNumber, false);
        if (targetVisibleLineNumber <= visibleLineNumber)
        {
          IPLINode targetVisibleLineEndNode = targetTextViewCtrl.ViewLogic.PLTree.LastVisibleNodeOfLine(targetVisibleLineNumber);
          if (targetVisibleLineEndNode == null)
          {
            return;
          }
          targetMergeRange = new ChangeRange(targetVisibleLineEndNode, targetVisibleLineEndNode, ChangeNodeGranularity.Line);

          // Bypass any changes with the source PLI text.
          IPLINode sourceMergeRangeStart = sourceMergeRange.StartNode.PrevEditNode();
          if (sourceMergeRangeStart == null)
          {
            return;
          }
          sourceMergeRange = new ChangeRange(sourceMergeRangeStart, sourceMergeRange.EndNode, ChangeNodeGranularity.Line);
        }
        else
        {
          IPLINode targetVisibleLineStartNode = targetTextViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(targetVisibleLineNumber);
          if (targetVisibleLineStartNode == null)
          {
            return;
          }
          targetMergeRange = new ChangeRange(targetVisibleLineStartNode, targetVisibleLineStartNode, ChangeNodeGranularity.Line);

          // Bypass any changes with the source PLI text.
          IPLINode sourceMergeRangeEnd = sourceMergeRange.EndNode.NextEditNode();
          if (sourceMergeRangeEnd == null)
          {
            return;
          }
          sourceMergeRange = new ChangeRange(sourceMergeRange.StartNode, sourceMergeRangeEnd, ChangeNodeGranularity.Line);
        }
      }

      // Clear all gaps to ensure that all changes are visualized.
      ResetGaps(sourceTextViewCtrl);
      // Both views get their compare flags reset and their gaps deleted before the insert.
      ResetGaps(targetTextViewCtrl);

      // Disable line indendation when doing Merge CompareInfo. The algorithm is based on 1:1 line copy and is not aware of how editor
      // wants to indent lines being modified by this action.
      bool bOldLineIndentation = false;
      // The indentation setting is saved and switched off for the insert, and then restored
      // afterwards.
      if (targetTextViewCtrl.ViewLogic.PLLogic.CodeFormattingParams != null)
      {
        bOldLineIndentation = targetTextViewCtrl.ViewLogic.PLLogic.CodeFormattingParams.LineIndentation;
        targetTextViewCtrl.ViewLogic.PLLogic.CodeFormattingParams.LineIndentation = false;
      }

      // Merge the changes - remembering that order of insert is important due to the PLI implementation.
      string text = (sourceMergeRange != null) ? sourceMergeRange.Text : string.Empty;

      // The command is created on the source view's processor but targeted at the target view. The
      // selection arguments make the insert replace the text between the target range's start and
      // end.
      ICommand command = sourceTextViewCtrl.CommandProcessor.CreateCommand("Application.TextEditor.Insert");
      command.Arguments =
        new NameObjectCollection()
        {
          { "Application.TextEditor.Insert", text },
          { "Compare.Merge", true },
          { "SelectionHandler.HasSelection", true },
          { "SelectionHandler.StartRangeNode", targetMergeRange.Start },
          { "SelectionHandler.EndRangeNode", targetMergeRange.End }
        };
      command.CommandObjects = null;
      command.CommandTarget = (ICommandTarget) targetTextViewCtrl;
      sourceTextViewCtrl.CommandProcessor.Execute(command);

      // Enable line indendation when doing Merge CompareInfo.
      if (targetTextViewCtrl.ViewLogic.PLLogic.CodeFormattingParams != null)
      {
        targetTextViewCtrl.ViewLogic.PLLogic.CodeFormattingParams.LineIndentation = bOldLineIndentation;
      }

      // Refresh Editor to show errors due to inserted declaration.
      ICommand odataCmd = sourceTextViewCtrl.CommandProcessor.CreateCommand(CmdIDApplicationRefresh);
      // A refresh runs after the insert so that the views are redrawn.
      sourceTextViewCtrl.CommandProcessor.Execute(odataCmd);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs once, guarded by m_Disposed. It drops the event subscription and the references to both
    /// views, and later calls do nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (!m_Disposed)
      {
        if (m_OpenModeProvider != null)
        {
          m_OpenModeProvider.OpenModeChanged -= OpenModeChanged;
          m_OpenModeProvider = null;
        }
        m_SourceControl = null;
        m_TargetControl = null;
        m_Disposed = true;
      }
    }

    private void OpenModeChanged(object sender, EventArgs eventArgs)
    {
      // Uses the same condition as the constructor, so a change to Edit mode makes the instance
      // writable only if the ACP flag is not set.
      m_IsReadOnly = (m_OpenModeProvider == null ||
        m_OpenModeProvider.GetOpenMode().State != OpenMode.Edit ||
        m_IsAcpReadOnly);
    }

    /// <summary>
    /// Counts the visible lines in the changed section that starts at visibleLineNumber, without
    /// going past MaxVisibleLines. The root's leading gap lines are consumed in one step. Otherwise
    /// the position is mapped to its owning line, and counting stops at an unchanged real line or a
    /// missing node. A real line advances the count by 1, and a gap position skips the rest of its
    /// gap. For example, with lineNumber 5, GapLines 3 and a position of 7, the step is
    /// 3-(7-5-1)=2, which moves the position to 9.
    /// </summary>
    private int GetMergeSectionHeight(IPLITextView textViewCtrl, int visibleLineNumber)
    {
      // Get the visual height of a section studying the visual layout. Will stop give up when the tree has no nodes left to iterate.
      int height = 0;
      int maxVisibleLines = textViewCtrl.ViewLogic.PLTree.MaxVisibleLines;
      while (visibleLineNumber + height < maxVisibleLines)
      {
        if (textViewCtrl.ViewLogic.PLTree.Root.HasGap &&
          visibleLineNumber + height < textViewCtrl.ViewLogic.PLTree.Root.GapLines)
        {
          // More gap lines are available for handling. Do not introduce new variable 'lineCount' because it is irrelevant for the algorithm.
          height += textViewCtrl.ViewLogic.PLTree.Root.GapLines - visibleLineNumber - height;
        }
        else
        {
          // Get line to study.
          int lineNumber = textViewCtrl.ViewLogic.PLTree.GetActiveVisibleLine(visibleLineNumber + height, false);

          // Get the last node in all lines or single (=unmodified) line.
          IPLINode node = textViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(lineNumber);
          if (node == null || (node.LineStatus == CompareStatus.Unchanged && lineNumber == visibleLineNumber + height))
          {
            break;  // Unchanged line.
          }

          // Iterate to next line with gap lines available.
          height += lineNumber == visibleLineNumber + height ? 1 : node.GapLines - (visibleLineNumber + height - lineNumber - 1);
        }
      }
      return height;
    }

    private ChangeRange GetMergeChangeRange(PLITextView textViewCtrl, int visibleLineNumber, int sectionHeight)
    {
      IPLINode startNode = null;
      IPLINode endNode = null;
      // startNode is the first node found on any line of the section. endNode is the last non-null
      // last node, so gap lines at either end are skipped.
      for (int i = 0; i < sectionHeight; i++)
      {
        if (startNode == null)
        {
          startNode = textViewCtrl.ViewLogic.PLTree.FirstVisibleNodeOfLine(visibleLineNumber + i);
        }
        IPLINode node = textViewCtrl.ViewLogic.PLTree.LastVisibleNodeOfLine(visibleLineNumber + i);
        if (node != null)
        {
          endNode = node;
        }
      }

      // Returns null when the section height is 0 or the section contains only gaps.
      if (startNode != null && endNode != null)
      {
        return new ChangeRange(startNode, endNode, ChangeNodeGranularity.Line);
      }
      return null;
    }

    private void ResetGaps(PLITextView textViewCtrl)
    {
      // Walks every edit node from the root onwards and marks each one unmodified and unchanged,
      // and then deletes all gaps.
      for (IPLINode node = textViewCtrl.ViewLogic.PLTree.Root; node != null; node = node.NextEditNode())
      {
        node.CompareModified = false;
        node.LineStatus = CompareStatus.Unchanged;
      }

      // Clear all gaps to ensure that all changes are visualized.
      ICommand command = textViewCtrl.CommandProcessor.CreateCommand("Application.TextEditor.Gaps");
      command.Arguments = new NameObjectCollection() { { "Application.TextEditor.Gaps", "Gaps.DeleteAll" } };
      command.CommandTarget = textViewCtrl.CmdDispatcher.CommandTarget;
      textViewCtrl.CommandProcessor.Execute(command);
    }
    #endregion
  }
}
