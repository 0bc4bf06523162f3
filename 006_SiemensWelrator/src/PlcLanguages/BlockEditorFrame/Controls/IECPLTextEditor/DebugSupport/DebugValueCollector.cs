/*
 * Collects the operands to monitor for a debug request and passes the returned values to a debug
 * value container. RequestDebugValues walks the edit-visible nodes from a start node up to the
 * next line with a breakpoint. It gathers each line's debug elements through the
 * GetDebugDetailNodes delegate and sorts their operands by the cross-reference access kind
 * recorded for the given net. Read operands are monitored in the current request and also kept as
 * delayed reads until a value arrives. Write-only operands and unresolved items go only into the
 * delayed dictionaries, which the next request drains. Update then stores or deletes values in the
 * container and sets their age from the read list.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    public class DebugValueCollector : IDebugValueCollector
    {
        /// <summary>
        /// Wraps a monitored value so the collector can set its age; new instances start at age 0,
        /// and Update raises it to 1 for values of carried-over reads.
        /// </summary>
        private class DebugValueWithSettableAge : TEDebugValue
        {
            private int m_Age;

            public override int Age
            {
                get => m_Age;
                set => m_Age = value;
            }

            public DebugValueWithSettableAge(IDebugValue debugValue) : base(debugValue)
            {
                m_Age = 0;
            }
        }

        private readonly IECPLTextEditor m_TextEditor;

        /// <summary>
        /// Operands written at a location, keyed by debug info UId and kept for the next
        /// RequestDebugValues call, which clears them once it has copied them.
        /// </summary>
        private readonly Dictionary<int, IOperand> m_DelayedWriteItems = new();

        /// <summary>
        /// Operands read at a location, carried into the next request; Update removes an entry once
        /// a non-null value for its key arrives, and the next request or CleanUpDebugValues clears
        /// the rest.
        /// </summary>
        private readonly Dictionary<int, IOperand> m_DelayedReadItems = new();

        private readonly IDebugValueContainerForDebugValueCollector DebugValueContainerForDebugValueCollector;

        /// <summary>
        /// Delegate that returns the debug elements of a visible line number;
        /// CollectDebugDetailNodes calls it once per line taken.
        /// </summary>
        private readonly GetDebugDetailNodes GetDebugDetailNodes;

        internal DebugValueCollector(
            IECPLTextEditor textEditor,
            IDebugValueContainerForDebugValueCollector debugValueContainer,
            GetDebugDetailNodes getDebugDetailNodes)
        {
            m_TextEditor = textEditor;
            DebugValueContainerForDebugValueCollector = debugValueContainer;
            GetDebugDetailNodes = getDebugDetailNodes;
        }

        /// <summary>
        /// Empties the container and both delayed dictionaries, so no earlier operand is carried
        /// into the next request.
        /// </summary>
        public void CleanUpDebugValues()
        {
            DebugValueContainerForDebugValueCollector.DeleteAllDebugValues();
            m_DelayedWriteItems.Clear();
            m_DelayedReadItems.Clear();
        }

        public bool RequestDebugValues(
            IMonitorHandler monitorHandler,
            int netId,
            int uId,
            MonitorMultiResultHandler jobResultAsync)
        {
            // Ages of values already in the container are reset to one before new results arrive;
            // Update then gives fresh values age 0 unless their key is in readUids.
            DebugValueContainerForDebugValueCollector.SetAllDebugValueAgeToOne();
            List<int> readUids = new List<int>();
            Dictionary<int, IOperand> dictionary = new Dictionary<int, IOperand>();
            // Delayed reads come first, so their keys are both requested and listed in readUids.
            foreach (KeyValuePair<int, IOperand> item in m_DelayedReadItems)
            {
                dictionary.Add(item.Key, item.Value);
                readUids.Add(item.Key);
            }

            m_DelayedReadItems.Clear();
            // A delayed write is added only when its key is not already a delayed read; when it
            // is, the key stays in the request but is dropped from readUids. For example, key 7
            // held in both dictionaries is requested once, and its value gets age 0, not 1.
            foreach (KeyValuePair<int, IOperand> item2 in m_DelayedWriteItems)
            {
                if (!dictionary.ContainsKey(item2.Key))
                {
                    dictionary.Add(item2.Key, item2.Value);
                    continue;
                }

                if (readUids.Contains(item2.Key))
                {
                    readUids.Remove(item2.Key);
                }
            }

            // Both delayed dictionaries are cleared before the scan, so items that
            // AddDebugItemToList parks in them now wait for the next request.
            m_DelayedWriteItems.Clear();
            List<ITEDebugElement> debugElements = CollectDebugDetailNodes(uId);
            foreach (ITEDebugElement item3 in debugElements)
            {
                if (item3 != null)
                {
                    // Index items are added before the element's own item; since
                    // AddOperandToDictionary keeps the first entry for a key, an index item wins
                    // on a shared UId.
                    foreach (ITEDebugItem indexDebugItem in item3.IndexDebugItems)
                    {
                        if (indexDebugItem != null)
                        {
                            AddDebugItemToList(dictionary, indexDebugItem, netId);
                        }
                    }

                    AddDebugItemToList(dictionary, item3.DebugItem, netId);
                }
            }

            Dictionary<int, IDebugValue>? results = null;
            // Without a handler nothing is monitored and false is returned; results are applied
            // here only when Monitor hands them back through the out parameter.
            bool monitorSucceeded = monitorHandler?.Monitor(dictionary, jobResultAsync, out results) ?? false;
            if (results != null)
            {
                Update(results, readUids);
            }

            return monitorSucceeded;
        }

        /// <summary>
        /// Stores each non-null result in the container under its key and deletes the entry for a
        /// null result. A value whose key is in readUids gets age 1, and all others get age 0. A
        /// stored value also clears its key from the delayed reads, so that operand is not
        /// requested again.
        /// </summary>
        public void Update(Dictionary<int, IDebugValue>? results, List<int>? readUids)
        {
            if (results == null)
            {
                return;
            }

            foreach (KeyValuePair<int, IDebugValue> result in results)
            {
                DebugValueWithSettableAge? debugValueWithSettableAge = null;
                if (result.Value != null)
                {
                    debugValueWithSettableAge = new DebugValueWithSettableAge(result.Value);
                    if (readUids != null && readUids.Contains(result.Key))
                    {
                        debugValueWithSettableAge.Age = 1;
                    }
                }

                if (debugValueWithSettableAge == null)
                {
                    DebugValueContainerForDebugValueCollector.DeleteDebugValue(result.Key);
                }
                else
                {
                    DebugValueContainerForDebugValueCollector.AddDebugValue(result.Key, debugValueWithSettableAge);
                }

                if (debugValueWithSettableAge != null && m_DelayedReadItems.ContainsKey(result.Key))
                {
                    m_DelayedReadItems.Remove(result.Key);
                }
            }
        }

        /// <summary>
        /// Sorts one debug item by the access kind recorded for its operand at netId and the item's
        /// DebugInfoUId. Read goes into the request and the delayed reads, Write only into the
        /// delayed writes, and ReadAndWrite into the request and the delayed writes. With no
        /// operand or any other kind, the editor supplies an operand. It is parked as a delayed
        /// read if the node's own location is a read, and as a delayed write otherwise.
        /// </summary>
        private void AddDebugItemToList(Dictionary<int, IOperand> debugItems, ITEDebugItem debugItem, int netId)
        {
            if (debugItem == null || debugItem.DebugInfoUId <= 0)
            {
                return;
            }

            IOperand? operand = GetNodeOperand(debugItem);
            // The kind at the node's own UId picks the delayed dictionary for the fallback below;
            // it stays Undefined without a node or an operand.
            CrossRefAccessKind kind = CrossRefAccessKind.Undefined;
            if (debugItem.Node != null)
            {
                kind = GetIdentXrefKind(operand, netId, debugItem.Node.UId);
            }

            if (operand != null)
            {
                switch (GetIdentXrefKind(operand, netId, debugItem.DebugInfoUId))
                {
                    case CrossRefAccessKind.Read:
                        AddOperandToDictionary(debugItems, debugItem.DebugInfoUId, operand);
                        AddOperandToDictionary(m_DelayedReadItems, debugItem.DebugInfoUId, operand);
                        break;
                    case CrossRefAccessKind.Write:
                        AddOperandToDictionary(m_DelayedWriteItems, debugItem.DebugInfoUId, operand);
                        break;
                    case CrossRefAccessKind.ReadAndWrite:
                        AddOperandToDictionary(debugItems, debugItem.DebugInfoUId, operand);
                        AddOperandToDictionary(m_DelayedWriteItems, debugItem.DebugInfoUId, operand);
                        break;
                    default:
                        // Clearing the operand routes the item to the editor fallback below.
                        operand = null;
                        break;
                }
            }

            if (operand == null)
            {
                operand = m_TextEditor.GetOperandForValueInHalt(debugItem);
                if (kind == CrossRefAccessKind.Read)
                {
                    AddOperandToDictionary(m_DelayedReadItems, debugItem.DebugInfoUId, operand);
                }
                else
                {
                    AddOperandToDictionary(m_DelayedWriteItems, debugItem.DebugInfoUId, operand);
                }
            }
        }

        /// <summary>
        /// Only absolute info nodes carry an ident, and it counts as an operand only if it
        /// implements IOperand.
        /// </summary>
        private IOperand? GetNodeOperand(ITEDebugItem item)
        {
            if (item != null && item.Node != null && item.Node is ITEAbsolutInfoNode)
            {
                IIdent? ident = ((ITEAbsolutInfoNode)item.Node).Ident;
                return ident as IOperand;
            }

            return null;
        }

        /// <summary>
        /// Returns the access kind of the first cross-reference location matching both netId and
        /// uId, or Undefined for a null operand or no match.
        /// </summary>
        private CrossRefAccessKind GetIdentXrefKind(IOperand? operand, int netId, int uId)
        {
            if (operand != null)
            {
                foreach (CrossRefLocation location in operand.Locations)
                {
                    if (location.NetId == netId && location.UId == uId)
                    {
                        return location.AccessKind;
                    }
                }
            }

            return CrossRefAccessKind.Undefined;
        }

        /// <summary>
        /// Adds only for positive keys not yet present, so the first operand stored for a key is
        /// kept; the value is stored as given even when null.
        /// </summary>
        private static void AddOperandToDictionary(
            Dictionary<int, IOperand> dictionary,
            int key,
            IOperand? value)
        {
            if (key > 0 && !dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value!);
            }
        }

        /// <summary>
        /// Scans forward from the node with the given UId, taking each visible line once and
        /// stopping before the next line that has a breakpoint. Nodes on a line number at or below
        /// the last line taken are skipped. Elements are kept only when their node lies under the
        /// start line's breakpoint node, or when either node is unknown. If no node is found for
        /// the UId, the list is empty.
        /// </summary>
        private List<ITEDebugElement> CollectDebugDetailNodes(int uId)
        {
            List<ITEDebugElement> debugElements = new List<ITEDebugElement>();
            IPLINode? pLINode = m_TextEditor.ViewLogic.PLTree.GetNodeFromUID(uId, null, true);
            IPLINode? parentBreakpointNode = GetParentBreakpointNode(pLINode);
            int lastLineNumber = -1;
            for (; pLINode != null; pLINode = pLINode.NextEditVisibleNode())
            {
                int visibleLineNumber = pLINode.VisibleLineNumber;
                if (visibleLineNumber <= lastLineNumber)
                {
                    continue;
                }

                // The start line is always taken even when it holds a breakpoint (lastLineNumber is still -1
                // there), so the scan cannot stop at once.
                if (lastLineNumber >= 0 && m_TextEditor.ViewLogic.PLTree.GetBreakpointOfLine(visibleLineNumber, true) != null)
                {
                    break;
                }

                List<ITEDebugElement> lineElements = GetDebugDetailNodes(visibleLineNumber);
                foreach (ITEDebugElement item in lineElements)
                {
                    if (IsNodeInParentOrUnknow(item.DebugItem.Node, parentBreakpointNode))
                    {
                        debugElements.Add(item);
                    }
                }

                lastLineNumber = visibleLineNumber;
            }

            return debugElements;
        }

        /// <summary>
        /// Returns the first breakpoint on the node's line that the node is a child of, stepping
        /// through that line's further breakpoints; it is null when there is none or the node is
        /// null.
        /// </summary>
        private IPLINode? GetParentBreakpointNode(IPLINode? node)
        {
            IPLINode? result = null;
            if (node != null)
            {
                result = m_TextEditor.ViewLogic.PLTree.GetBreakpointOfLine(node.VisibleLineNumber, true);
                while (result != null && !node.IsChildOf(result))
                {
                    result = m_TextEditor.ViewLogic.PLTree.GetNextBreakpointOfLine(result, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Filters only when both nodes are known; otherwise the node is accepted.
        /// </summary>
        private static bool IsNodeInParentOrUnknow(IPLINode? node, IPLINode? parent)
        {
            if (parent != null && node != null)
            {
                return node.IsChildOf(parent);
            }

            return true;
        }
    }
}
