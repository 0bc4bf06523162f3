/*
 * Compares two text views line by line and marks the result on their node trees. Compare stores
 * the feedback context and diffs the plain text of both views. DiffsToTree then walks both trees
 * in step with each diff item: it sets line statuses, flags differing nodes inside paired lines
 * and requests gap lines on the shorter side. Finally the subclass's DiffsToList turns the same
 * diffs into edit scripts. A block comparer is loaded once when the object is built and exposed
 * through BlockComparer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Compare;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.Lang.Blocks.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Compare
{
    public abstract class IECPLComparer
    {
        /// <summary>
        /// Replaced on every Compare call and kept afterwards, so subclasses see the context of the
        /// most recent comparison.
        /// </summary>
        private IFeedbackContext m_FeedbackContext;

        private readonly IBlockComparer m_BlockComparer;
        public IBlockComparer BlockComparer
        {
            get { return m_BlockComparer; }
        }

        public IFeedbackContext FeedbackContext
        {
            get { return m_FeedbackContext; }
        }

        protected IECPLComparer(IWorkingContext workingContext)
        {
            // Runs once per instance; BlockComparer can be null afterwards, as CreateBlockComparer
            // shows.
            m_BlockComparer =  CreateBlockComparer(workingContext);
        }

        public List<IEditScript> Compare(IFeedbackContext feedBackContext, PLITextView source, PLITextView target,
            BlockKind targetBlockKind)
        {
            m_FeedbackContext = feedBackContext;
            // A missing view gives null rather than an empty list and marks nothing, although the
            // feedback context has already been replaced.
            if (source == null || target == null)
                return null;
            string sourceText = source.ViewLogic.PLLogic.PlainText;
            string targetText = target.ViewLogic.PLLogic.PlainText;

            var diffs = DiffText.DiffLines(sourceText, targetText, false, false, false);

            // Mark diffs in text
            DiffsToTree(diffs, source, target);

            // Called after marking, so the tree statuses are already set when the subclass builds
            // its edit scripts.
            var redLines = DiffsToList(diffs, source, target, targetBlockKind);
            return redLines;
        }

        private static IBlockComparer CreateBlockComparer(IWorkingContext workingContext)
        {
            // Null when no working context is given, or when the loaded object is not an
            // IBlockComparer, because the as cast then yields null.
            var blockComparer = workingContext?.DlcManager.Load("PlcLanguages.BlockLogic.S7CodeBlockComparer", false)
                                as IBlockComparer;
            return blockComparer;
        }

        /// <summary>
        /// Receives the same diff items that were used to mark the trees; targetBlockKind is passed
        /// through unchanged.
        /// </summary>
        protected abstract List<IEditScript> DiffsToList(IEnumerable<DiffItem> diffs, PLITextView sourceControl, PLITextView targetControl, BlockKind targetBlockKind);
        // Mark diffs in text
        private static void DiffsToTree(IEnumerable<DiffItem> diffs, PLITextView sourceControl, PLITextView targetControl)
        {
            // These pointers are not reset between diff items, so the items must come in ascending
            // line order; once a pointer runs off the end it stays null and that side is skipped
            // for every later item.
            IPLINode rootA = sourceControl.ViewLogic.PLTree.Root;
            IPLINode rootB = targetControl.ViewLogic.PLTree.Root;
            foreach (DiffItem diff in diffs)
            {
                while (rootA != null && (rootA.IsRoot ? -1 : rootA.LineNumber) != diff.StartFirst - 1)
                {
                    if (!rootA.IsRoot)
                        rootA = rootA.LastLineNode();
                    rootA = rootA.NextEditNode();
                }

                while (rootB != null && (rootB.IsRoot ? -1 : rootB.LineNumber) != diff.StartSecond - 1)
                {
                    if (!rootB.IsRoot)
                        rootB = rootB.LastLineNode();
                    rootB = rootB.NextEditNode();
                }

                for (int i = 0; i < Math.Max(diff.Deleted, diff.Inserted); ++i)
                {
                    if (rootA != null && (rootA.IsRoot ? -1 : rootA.LineNumber) < diff.StartFirst - 1 + diff.Deleted)
                    {
                        if (!rootA.IsRoot)
                            rootA = rootA.LastLineNode();
                        rootA = rootA.NextEditNode();
                        // Only the first Inserted lines of the deleted range count as paired with
                        // target lines and become Modified; the remaining ones are Deleted.
                        if ((rootA.IsRoot ? -1 : rootA.LineNumber) < diff.StartFirst + diff.Inserted)
                            rootA.LineStatus = CompareStatus.Modified;
                        else
                            rootA.LineStatus = CompareStatus.Deleted;
                    }
                    if (rootB != null && (rootB.IsRoot ? -1 : rootB.LineNumber) < diff.StartSecond - 1 + diff.Inserted)
                    {
                        if (!rootB.IsRoot)
                            rootB = rootB.LastLineNode();
                        rootB = rootB.NextEditNode();
                        // Mirror of the source side: the first Deleted lines of the inserted range
                        // are Modified and the remaining ones Inserted.
                        if ((rootB.IsRoot ? -1 : rootB.LineNumber) < diff.StartSecond + diff.Deleted)
                            rootB.LineStatus = CompareStatus.Modified;
                        else
                            rootB.LineStatus = CompareStatus.Inserted;
                    }

                    // Reduces to i being below both Deleted and Inserted, so it holds only for
                    // lines present on both sides, and only when both pointers are real lines
                    // rather than roots.
                    if (diff.StartFirst + i < diff.StartFirst + diff.Deleted
                        && diff.StartSecond + i < diff.StartSecond + diff.Inserted
                        && rootA != null && !rootA.IsRoot
                        && rootB != null && !rootB.IsRoot)
                    {
                        // Iterate over block in A
                        var nodeA1 = rootA;
                        var nodeA2 = rootA.LastLineNode();
                        // Iterate over block in B
                        var nodeB1 = rootB;
                        var nodeB2 = rootB.LastLineNode();

                        // Make list of non-blank lines and text string, in A
                        IList<IPLINode> listA = new List<IPLINode>();
                        var sbA = new StringBuilder();

                        // Collects nodes up to and including the last line node, leaving out
                        // blank and empty lines, so that indexes in the inner diff refer to the
                        // lists.
                        while (nodeA1 != null && nodeA2 != null)
                        {
                            if (!(nodeA1.IsBlank) && !string.IsNullOrEmpty(nodeA1.Text))
                            {
                                listA.Add(nodeA1);
                                sbA.Append(nodeA1.Text + "\n");
                            }
                            if (nodeA1 == nodeA2)
                                break;
                            nodeA1 = nodeA1.NextEditNode();
                        }

                        // Make list of non-blank lines and text string, in B
                        IList<IPLINode> listB = new List<IPLINode>();
                        var sbB = new StringBuilder();

                        while (nodeB1 != null && nodeB2 != null)
                        {
                            if (!(nodeB1.IsBlank) && !string.IsNullOrEmpty(nodeB1.Text))
                            {
                                listB.Add(nodeB1);
                                sbB.Append(nodeB1.Text + "\n");
                            }
                            if (nodeB1 == nodeB2)
                                break;
                            nodeB1 = nodeB1.NextEditNode();
                        }

                        // Diff line block
                        var dmiDiff = DiffText.DiffLines(sbA.ToString(), sbB.ToString(), false, false, false);

                        // Mark diffs in lines
                        foreach (var dmiDiff1 in dmiDiff)
                        {
                            for (int j = 0; j < dmiDiff1.Deleted; j++)
                            {
                                int indexA = dmiDiff1.StartFirst + j;
                                // Indexes outside the collected lists are ignored.
                                if (0 <= indexA && indexA < listA.Count)
                                {
                                    listA[indexA].CompareModified = true;
                                }
                            }
                            for (int j = 0; j < dmiDiff1.Inserted; j++)
                            {
                                int indexB = dmiDiff1.StartSecond + j;
                                if (0 <= indexB && indexB < listB.Count)
                                {
                                    listB[indexB].CompareModified = true;
                                }
                            }
                        }
                    }
                }
                // When the target gained more lines than the source lost and the source walk
                // reached the end of its range, the source view gets Inserted minus Deleted gap
                // lines anchored at rootA; for example 1 deleted and 3 inserted gives 2 gap lines.
                if (diff.Inserted - diff.Deleted > 0 && rootA != null)
                {
                    if ((rootA.IsRoot ? -1 : rootA.LineNumber) == diff.StartFirst - 1 + diff.Deleted)
                    {
                        ICommand gapCmd = sourceControl.CommandProcessor.CreateCommand("Application.TextEditor.Gaps");
                        gapCmd.Arguments = new NameObjectCollection
                                           {
                                               {"Application.TextEditor.Gaps", "Gaps.Set"},
                                               {"Gaps.IPLINode", rootA},
                                               {"Gaps.Lines", diff.Inserted - diff.Deleted}
                                           };
                        // Routed to the source control's own command target.
                        gapCmd.CommandTarget = sourceControl.CmdDispatcher.CommandTarget;
                        sourceControl.CommandProcessor.Execute(gapCmd);
                    }
                }

                // Mirror case: when more lines were deleted than inserted and the target walk
                // reached the end of its range, the target view gets Deleted minus Inserted gap
                // lines anchored at rootB.
                if (diff.Deleted - diff.Inserted > 0 && rootB != null)
                {
                    if ((rootB.IsRoot ? -1 : rootB.LineNumber) == diff.StartSecond - 1 + diff.Inserted)
                    {
                        ICommand gapCmd = targetControl.CommandProcessor.CreateCommand("Application.TextEditor.Gaps");
                        gapCmd.Arguments = new NameObjectCollection
                                           {
                                               {"Application.TextEditor.Gaps", "Gaps.Set"},
                                               {"Gaps.IPLINode", rootB},
                                               {"Gaps.Lines", diff.Deleted - diff.Inserted}
                                           };
                        gapCmd.CommandTarget = targetControl.CmdDispatcher.CommandTarget;
                        targetControl.CommandProcessor.Execute(gapCmd);
                    }
                }
            }
        }
    }
}
