using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.BlockHandling.Interface;
using Siemens.Welrator.Lang.Block.External.Logging;
using Siemens.Welrator.Lang.BlockHandling.External.CompileUnit;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.BasicGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.BoxGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.LogicalGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.BaseGates.NegatedGate;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ContactGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.IdentGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.JumpGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerCounterGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.NotifyFlag;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Block.Compiler.BlockLogicCompiler.DOLCompiler.PlusGenerator;
using Siemens.Welrator.PlcLanguages.IdentManager;
using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    internal class FldNetPlusCompile
    {
        #region Fields
        /// <summary>
        /// Property backing field for the FLDNet which shall be compiled.
        /// </summary>
        readonly FLDInterface.IFLDNet m_Net;
        /// <summary>
        /// Property backing field for the list of list of parts which are ordered and after they were only calculated once.
        /// </summary>
        VectorOfVectors m_Dependencies;
        /// <summary>
        /// Property backing field for the list of parts which are ordered.
        /// </summary>
        IFLDList<FLDInterface.IFLDPart> m_Order;
        /// <summary>
        /// Property backing field for the list of flows.
        /// </summary>
        IFLDList<IFLDList<IGenerate>> m_Flows;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor, which initializes the FldNetPlusCompile class with the IFLDNet which shall be compiled.
        /// </summary>
        /// <param name="net">The compiling net.</param>
        public FldNetPlusCompile(IFLDNet net)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }
            this.m_Net = net;

            Init();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Property which references the FLDNet which shall be compiled.
        /// </summary>
        private IFLDNet Net
        {
            get
            {
                return this.m_Net;
            }
        }


        /// <summary>
        /// Property which references the CompileUnit of this Net.
        /// </summary>
        private ICompileUnit CompileUnit
        {
            get
            {
                return this.Net.Dependency.CompileUnit;
            }
        }

        /// <summary>
        /// Property which takes or created the generateList of this Net.
        /// </summary>
        private IFLDList<IGenerate> GenerateList
        {
            get
            {
                if (this.Net.GenerateList is IFLDList<IGenerate>)
                {
                    return (IFLDList<IGenerate>)this.Net.GenerateList;
                }

                if (this.Net.GenerateList == null)
                {
                    this.Net.GenerateList = TypedVector<IGenerate>.Create();
                    return (IFLDList<IGenerate>)this.Net.GenerateList;
                }

                //clone IList to IFLDList
                this.Net.GenerateList = TypedVector<IGenerate>.Create(this.Net.GenerateList);
                return (IFLDList<IGenerate>)this.Net.GenerateList;
            }
            set
            {
                this.Net.GenerateList = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Method that initialize all member variables.
        /// </summary>
        private void Init()
        {
            m_Dependencies = new VectorOfVectors();
            m_Order = TypedVector<IFLDPart>.Create();
            m_Flows = TypedVector<IFLDList<IGenerate>>.Create();
        }


        /// <summary>
        /// Method that initialize all member variables for an new compile.
        /// </summary>
        private void GeneralInit()
        {
            foreach (var wire in this.Net.Wires.Values)
            {
                wire.PlusGeneratorWireData().PlusGenLDBool = false;
            }
        }


        /// <summary>
        /// Method that counts the number of unconditional jumps in this net.
        /// </summary>
        /// <returns>Number of unconditional jumps in this net.</returns>
        private int GetCountOfJumpsInNet()
        {
            int countOfJumps = 0;

            foreach (var part in this.Net.Parts.Values)
            {
                if (part.Gate != null)
                {
                    if (part.GateFacade.FamilyFacade.FamilyType == FamilyType.Jump ||
                        part.GateFacade.FamilyFacade.FamilyType == FamilyType.JumpNot)
                    {
                        countOfJumps++;
                    }
                    else if (part.GateFacade.FamilyFacade.FamilyType == FamilyType.Return)
                    {
                        countOfJumps++;
                    }
                }
            }
            return countOfJumps;
        }
        /// <summary>
        /// Method that initialize debugging.
        /// </summary>
        /// <param name="frag">The current compiling fragment.</param>
        private static void InitializeDebugRlo(IFLDPlusFragment frag)
        {
            var age = frag.DebugInfo.ReadAge();

            frag.PartStatusCalculator.SetAgeDebugValue(age);
            frag.DebugRlo = frag.PartStatusCalculator.GetTrue();
        }

        /// <summary>
        /// Method that generates the label type.
        /// </summary>
        /// <param name="frag">The current compiling fragment.</param>
        private void GenerateLabels(IFLDPlusFragment frag)
        {
            if (this.Net.Labels.Count > 0)
            {
                foreach (FLDInterface.IFLDLabel label in this.Net.Labels.Values)
                {
                    frag.Generate(PlusOperator.Label, label.Ident, label.UId);
                }
            }
        }

        /// <summary>
        /// Method that correct the order of gatings in dependency of feedbacks.
        /// </summary>
        /// <returns>Correct sorted list of parts.</returns>
        private VectorOfVectors MakeChains()
        {
            IDictionary<IGenerate, IGenerate> hTable = new Dictionary<IGenerate, IGenerate>();

            // "first" starts as every coil, and every coil whose predecessor is taken by another
            // coil is then removed, so only chain heads remain.
            IFLDList<IGenerate> first = TypedVector<IGenerate>.Create(m_Dependencies[1]);
            IFLDList<IGenerate> last = TypedVector<IGenerate>.Create(m_Dependencies[0]);
            // "inner" coils are removed and "outer" gates pointing at them
            foreach (IGenerate coil in m_Dependencies[1])
            {
                FLDInterface.IFLDPart part = coil as FLDInterface.IFLDPart;
                // Only coils outside the feedback order are linked to their predecessor; ordered
                // coils start chains of their own.
                if (!m_Order.Contains(part))
                {
                    FLDInterface.IFLDPart prev = Prior(part, GenerateList);
                    first.Remove(prev);
                    if (m_Dependencies[1].Contains(prev) || m_Dependencies[0].Contains(prev))
                    {
                        // hTable maps a coil to the part that feeds it, so walking it from a head
                        // runs back toward the source of the chain.
                        hTable[part] = prev;
                    }
                }
            }

            VectorOfVectors orderedDependency = new VectorOfVectors();
            foreach (IGenerate coil in first)
            {
                IFLDList<IGenerate> list = TypedVector<IGenerate>.Create();
                IGenerate coilpart = coil;
                // This walk assumes hTable has no cycle; a cycle would make the loop endless.
                for (; hTable.ContainsKey(coilpart); coilpart = hTable[coilpart])
                {
                    list.Add(coilpart);
                }

                // A chain is kept only when it ends at a level-0 part, and it is reversed so the
                // source comes first; otherwise it is dropped.
                if (m_Dependencies[0].Contains(coilpart))
                {
                    list.Add(coilpart);
                    list.Reverse();
                    last.Remove(coilpart);
                    orderedDependency.Add(list);
                }
            }

            // Level-0 parts that no chain reached each become a chain of one element.
            foreach (IGenerate generate in last)
            {
                IFLDList<IGenerate> list = TypedVector<IGenerate>.Create();
                list.Add(generate);
                orderedDependency.Add(list);
            }
            return orderedDependency;
        }


        /// <summary>
        /// Method that sorts the part of a net dependently of the feedback.
        /// </summary>
        /// <param name="part">The instance of the part which shall sorted.</param>
        /// <param name="genList">The part sequence.</param>
        /// <returns>The correct part to the dependency.</returns>
        private FLDInterface.IFLDPart Prior(FLDInterface.IFLDPart part, IList<IGenerate> genList)
        {
            foreach (var connection in part.AccessHelper.GetConnections())
            {
                if (connection.Pin.Dir == PinDirection.Inp && connection.Wire != null)
                {
                    var p = connection.Wire.FirstPart();
                    if (p != null)
                    {
                        // The first input predecessor that is not yet generated is returned; with
                        // none, null is returned, and removing null from "first" has no effect.
                        if (!genList.Contains(p))
                        {
                            return p;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Method that bundles the part sequence dependently of their feedback in an other list
        /// and returns the longest of it.
        /// </summary>
        /// <returns>The longest of the bindled part sequences.</returns>
        private IFLDList<IGenerate> GetChain()
        {
            // With no level-1 entry there can be no feedback chain, so the default single-part
            // chain is used.
            if (m_Dependencies.Count <= 1 || m_Dependencies[1] == null)
            {
                return DefaultChain();
            }

            var chain = MakeChains();
            if (chain.Count == 0)
            {
                return DefaultChain();
            }

            // Chains that start with a part in feedback order win, in m_Order order; otherwise the
            // first chain is taken.
            foreach (var part in m_Order)
            {
                foreach (IFLDList<IGenerate> list in chain)
                {
                    if (part == list[0])
                    {
                        return list;
                    }
                }
            }

            return chain[0];
        }


        /// <summary>
        /// Method that takes the items from connection table to the genrate sequence and fill the
        /// depths parameters in the dependency lists to generate another part chain.
        /// </summary>
        /// <param name="chain">The longest bindled part sequences.</param>
        private void DependencylistsToGeneratelist(IFLDList<IGenerate> chain)
        {
            if (chain != null)
            {
                foreach (IGenerate gen in chain)
                {
                    GenerateList.Add(gen);
                }
            }

            // Depths are computed again against the grown GenerateList, so parts whose inputs are
            // now generated move to a lower level.
            var withoutChain = m_Dependencies.Sub(chain);
            m_Dependencies.Clear();

            foreach (IGenerate gen in withoutChain)
            {
                int depth = gen.Dependencies(GenerateList);
                m_Dependencies.Add(depth, gen);
            }
        }


        /// <summary>
        /// Method that does not ordered the items from a table if there is an order information. 
        /// The parts of the net are alread ordered.
        /// </summary>
        private void MakeOrder()
        {
            FeedbackHash feedbacks = new FeedbackHash();
            foreach (var wire in this.Net.Wires.Values)
            {
                MakeFeedbacks(wire, feedbacks);
            }
            IFLDList<object> feedbackList = feedbacks.GetParts();

            foreach (var part in this.Net.Parts.Values)
            {
                if (feedbackList.Contains(part))
                {
                    m_Order.Add(part);
                }
            }
        }

        /// <summary>
        /// Method that collects all feedbacks of this net.
        /// </summary>
        /// <param name="wire">The wire which shall be analyzed.</param>
        /// <param name="feedbacks">A list of the collected feedbacks.</param>
        private void MakeFeedbacks(IFLDWire wire, FeedbackHash feedbacks)
        {
            // Wires with fewer than two connections, powerlines and wires outside the code layer
            // cannot form a feedback.
            if (wire == null || wire.Connections.Count < 2 || wire.Powerline || !wire.Layer.IsLayerCode)
            {
                return;
            }

            FLDInterface.IFLDWireConnection first = wire.Connections[0];

            for (int i = 1; i < wire.Connections.Count; i++)
            {
                FLDInterface.IFLDWireConnection second = wire.Connections[i];

                if (first is FLDInterface.IFLDReference &&
                    ((first as FLDInterface.IFLDReference).Operand != null))
                {
                    if (second is FLDInterface.IFLDPartConnection)
                    {
                        bool negated = false;
                        IFLDPartConnection partControl = second as IFLDPartConnection;
                        // A reference that drives a coil's operand pin is recorded as negated,
                        // meaning the coil writes that operand rather than reading it.
                        if (partControl.Part.GateFacade.IsCoilType()
                            && (partControl.Pin.UId == partControl.Part.GateFacade.GetOperandPin().UId))
                        {
                            negated = true;
                        }

                        feedbacks.Add((first as FLDInterface.IFLDReference).Operand,
                            (second as FLDInterface.IFLDPartConnection).Part, negated);
                    }
                    else
                    {
                        feedbacks.Add((first as FLDInterface.IFLDReference).Operand, second as FLDInterface.IFLDReference, false);
                    }
                }
                else if (((IPlusGeneratorWireData)wire.ClientData).HasOperand)
                {
                    if (second is FLDInterface.IFLDPartConnection)
                    {
                        feedbacks.Add(
                            ((IPlusGeneratorWireData)wire.ClientData).Reference.Operand,
                            (second as FLDInterface.IFLDPartConnection).Part,
                            false);
                    }
                    else if ((second as FLDInterface.IFLDReference).Operand != ((IPlusGeneratorWireData)wire.ClientData).Reference.Operand)
                    {
                        feedbacks.Add(
                            ((IPlusGeneratorWireData)wire.ClientData).Reference.Operand,
                            second as FLDInterface.IFLDReference,
                            false);
                    }
                }

                // A reference at a later position is written by the wire's source, so it is
                // recorded with the write flag set.
                if (second is FLDInterface.IFLDReference)
                {
                    if (first is FLDInterface.IFLDPartConnection)
                    {
                        feedbacks.Add(
                            (second as FLDInterface.IFLDReference).Operand,
                            (first as FLDInterface.IFLDPartConnection).Part,
                            true);
                    }
                    else
                    {
                        feedbacks.Add(
                            (second as FLDInterface.IFLDReference).Operand,
                            first as FLDInterface.IFLDReference,
                            true);
                    }
                }
            }
        }


        /// <summary>
        /// Method that builds the flows of the net, starting at the deepest items and following the
        /// next items of the same type.
        /// </summary>
        private void Flows()
        {
            IFLDList<IGenerate> depths = DepthCalc();
            while (depths != null && depths.Count > 0)
            {
                // depths is sorted by descending depth, so each flow starts at the deepest item
                // that has not been visited yet.
                IGenerate pencil = depths[0];
                IFLDList<IGenerate> flow = TypedVector<IGenerate>.Create();
                flow.Add(pencil);
                pencil.Visited = true;

                IFLDList<IGenerate> typedNext;
                while ((typedNext = GetNextItems(pencil, true, IgenType(pencil))).Count > 0)
                {
                    IFLDList<IGenerate> allNext = GetNextItems(pencil, true, TypeClass.Unknown);
                    // The typed walk stops when the next wire of the flow's type changes operand
                    // type and lies deeper than the nearest successor, so no flow crosses a type
                    // boundary toward a deeper branch.
                    if (typedNext[0] is FLDInterface.IFLDWire && allNext[0] is FLDInterface.IFLDWire
                        && (typedNext[0] as FLDInterface.IFLDWire).PlusGeneratorWireData().Reference.Operand.Type.TypeClass
                            != (allNext[0] as FLDInterface.IFLDWire).PlusGeneratorWireData().Reference.Operand.Type.TypeClass
                        && typedNext[0].Depth > allNext[0].Depth)
                    {
                        break;
                    }

                    IGenerate next = typedNext[0];
                    // Siblings of the chosen successor are delayed behind it, unless either
                    // already waits for the other, which keeps the delays free of two-way waits.
                    if (allNext.Count > 1)
                    {
                        foreach (IGenerate other in allNext)
                        {
                            if (other != next && !next.Delays.Contains(other) && !other.Delays.Contains(next))
                            {
                                next.Delays.Add(other);
                            }
                        }
                    }

                    flow.Add(next);
                    // A visited item is still appended, so the flow ends on the join point, but
                    // the walk stops there to avoid looping.
                    if (next.Visited)
                    {
                        break;
                    }
                    next.Visited = true;
                    pencil = next;
                }

                // Removing backward keeps the indices still to be visited valid.
                for (int i = depths.Count - 1; i >= 0; i--)
                {
                    if (depths[i].Visited)
                    {
                        depths.RemoveAt(i);
                    }
                }
                m_Flows.Add(flow);
            }
        }


        /// <summary>
        /// Method that merges flows of which exactly one reaches the other one.
        /// </summary>
        private void MergeFlows()
        {
            for (int i = m_Flows.Count - 1; i >= 0; i--)
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    int lastIndex1 = m_Flows[i].Count - 1;
                    IGenerate first1 = m_Flows[i][0];
                    IGenerate last1 = m_Flows[i][lastIndex1];
                    int lastIndex2 = m_Flows[j].Count - 1;
                    IGenerate first2 = m_Flows[j][0];
                    IGenerate last2 = m_Flows[j][lastIndex2];

                    // Two flows are merged only when one of them starts at a part or both start
                    // with the same known operand type.
                    if (first1 is FLDInterface.IFLDPart || first2 is FLDInterface.IFLDPart
                        || (IgenType(first1) == IgenType(first2) && IgenType(first2) != TypeClass.Unknown))
                    {
                        bool reachFirst = ReachFlows(first2, last1);
                        bool reachSecond = ReachFlows(first1, last2);
                        // They merge only when exactly one reaches the other; when both reach each
                        // other, merging would break the order.
                        if (reachFirst ^ reachSecond)
                        {
                            if (reachFirst)
                            {
                                m_Flows[j].AddRange(m_Flows[i]);
                                m_Flows.RemoveAt(i);
                                if (!first1.Delays.Contains(last2))
                                {
                                    first1.Delays.Add(last2);
                                }
                            }
                            else
                            {
                                m_Flows[i].AddRange(m_Flows[j]);
                                m_Flows.RemoveAt(j);
                                if (!first2.Delays.Contains(last1))
                                {
                                    first2.Delays.Add(last1);
                                }
                            }
                            // After a merge, the removed index shifts the outer loop down by one.
                            i--;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Method that determines if the last item of a flow can be reached from the first item of another flow.
        /// </summary>
        /// <param name="first1">The first item of the one flow.</param>
        /// <param name="last2">The last item of the other flow.</param>
        /// <returns>True if the item is reachable, otherwise false.</returns>
        private bool ReachFlows(IGenerate first1, IGenerate last2)
        {
            IFLDList<IGenerate> reached = TypedVector<IGenerate>.Create();
            reached.Add(first1);
            // This is a breadth-first search over the growing "reached" list, following successors
            // and items that are delayed behind reached items.
            for (int i = 0; i < reached.Count; i++)
            {
                if (last2.Equals(reached[i]) || last2.Delays.Contains(reached[i]) || GetPreviousItems(last2).Contains(reached[i]))
                {
                    return true;
                }

                foreach (IFLDList<IGenerate> flow in m_Flows)
                {
                    foreach (IGenerate item in flow)
                    {
                        if (item.Delays.Contains(reached[i]) && !reached.Contains(item))
                        {
                            reached.Add(item);
                        }
                    }
                }

                foreach (IGenerate next in GetNextItems(reached[i], false, TypeClass.Unknown))
                {
                    if (!reached.Contains(next))
                    {
                        reached.Add(next);
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Method that fills the dependency lists with all parts of the net.
        /// </summary>
        private void MakeDependencies()
        {
            foreach (var part in this.Net.Parts.Values)
            {
                // Passing null computes the depth with nothing generated yet.
                int depth = part.Dependencies(null);
                m_Dependencies.Add(depth, part);
            }
        }


        /// <summary>
        /// Method that marks the input connections of flip-flops, timers and counters which shall be split.
        /// </summary>
        /// <param name="gen">Part sequence which shall be analyzed.</param>
        /// <param name="frag">The current network fragment.</param>
        private void MarkSplit(IFLDList<IGenerate> gen, IFLDPlusFragment frag)
        {
            PinID stk = new NumberedPinID(PinNames.CONTACT_COIL_STK, 1);
            PinID stk2 = new NumberedPinID(PinNames.CONTACT_COIL_STK, 2);

            foreach (var gate in gen)
            {
                FLDInterface.IFLDPart part = gate as FLDInterface.IFLDPart;
                FLDInterface.FamilyType type = part.GateFacade.FamilyFacade.FamilyType;
                if (type == FLDInterface.FamilyType.FlipFlop || type == FLDInterface.FamilyType.Timer || type == FLDInterface.FamilyType.Counter)
                {
                    IFLDList<IGenerate> pred = PredParts(part);
                    bool keep = true;
                    // Splitting is allowed only when all predecessors appear in the sequence in
                    // the same order as the part's inputs; a single inversion keeps them joined.
                    for (int i = 1; i < pred.Count; i++)
                    {
                        if (gen.IndexOf(pred[i]) < gen.IndexOf(pred[i - 1]))
                        {
                            keep = false;
                        }
                    }

                    if (keep)
                    {
                        // find positive connection to left vertical
                        int lconnection = -1;
                        for (int j = 0; j < part.AccessHelper.ConnectionsCount; j++)
                        {
                            if (part.Connections.Values[j].Pin.Dir == PinDirection.Inp
                                && part.Connections.Values[j].Wire != null
                                && part.Connections.Values[j].Wire.Connections[0].AsPartConnection != null)
                            {
                                lconnection = j;
                                break;
                            }
                        }

                        // Inputs fed by references in front of the first part-driven input are
                        // generated at once and marked split, so they need no temporary bit.
                        for (int j = 0; j < part.AccessHelper.ConnectionsCount; j++)
                        {
                            FLDInterface.IFLDPartConnection connection = part.Connections.Values[j];
                            if (connection.Wire != null && !connection.Wire.Powerline && connection.Pin.Dir == PinDirection.Inp)
                            {
                                // variableless "clone"
                                if (connection.Wire.Connections[0] is FLDInterface.IFLDReference && j < lconnection)
                                {
                                    connection.Generate(frag);
                                    connection.PlusGeneratorConnectionData().Split = true;
                                }
                                    // multi negated positive splits to coil
                                else if (connection.Wire.Connections[0] is FLDInterface.IFLDPartConnection
                                    && !SingleContact((connection.Wire.Connections[0] as FLDInterface.IFLDPartConnection).Part))
                                {
                                    // Only the STK inputs 1 and 2 and the set/reset pins of RS
                                    // flip-flops split a shared, non-single contact output; both
                                    // ends of the wire are marked.
                                    if (connection.UId == stk || connection.UId == stk2
                                        || connection.UId.Name == PinNames.RESET_COIL_RS
                                        || connection.UId.Name == PinNames.SET_COIL_RS
                                        || connection.UId.Name == PinNames.RESET_DOMINANT_COIL_RS
                                        || connection.UId.Name == PinNames.SET_DOMINANT_COIL_RS)
                                    {
                                        (connection.Wire.Connections[0] as FLDInterface.IFLDPartConnection).PlusGeneratorConnectionData().Split = true;
                                        connection.PlusGeneratorConnectionData().Split = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Method that takes the predecessor of a part.
        /// </summary>
        /// <param name="part">The part which predecessors shall be find out.</param>
        /// <returns>List of predecessor of part.</returns>
        private IFLDList<IGenerate> PredParts(FLDInterface.IFLDPart part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }
            IFLDList<IGenerate> pred = TypedVector<IGenerate>.Create();
            foreach (FLDInterface.IFLDPartConnection connection in part.AccessHelper.GetConnections())
            {
                if (connection.Pin.Dir == PinDirection.Inp && connection.Wire != null)
                {
                    FLDInterface.IFLDPart pred1 = connection.Wire.FirstPart();
                    if (pred1 != null && pred1 != part && !pred.Contains(pred1))
                    {
                        pred.Add(pred1);
                    }
                }
            }
            return pred;
        }

        #region New Rules Optimaztion
        /// <summary>
        /// The Method must run after ComputeTopologie, because it is require the PlusGeneratorPinData.OperandPin.
        /// </summary>
        /// <returns>True if the operands of all wires could be fixed, otherwise false.</returns>
        private bool FixOperand()
        {
            IDictionary<int, object> numberToRef = new Dictionary<int, object>();

            if ((CompilerSettingsFLD.GetOptimizationFlags(this.Net) & OptimizationFlags.MoveOperand) != 0)
            {
                foreach (var value in this.Net.Parts.Values)
                {
                    // SingleContact is called here only for its side effects on the part and on
                    // wire references.
                    SingleContact(value);
                }
            }

            foreach (var value in this.Net.Wires.Values)
            {
                FixNegation(value);

                if ((CompilerSettingsFLD.GetOptimizationFlags(this.Net) & OptimizationFlags.QBox) != 0)
                {
                    QWire(value);
                }

                if ((CompilerSettingsFLD.GetOptimizationFlags(this.Net) & OptimizationFlags.ShortWires) != 0)
                {
                    ShortWire(value);

                    if (value.AccessHelper.ConnectionCount > 2)
                    {
                        LongWireSimpleAssignment(value);
                    }
                }

                if ((CompilerSettingsFLD.GetOptimizationFlags(this.Net) & OptimizationFlags.Commutativ) != 0)
                {
                    value.Commutative();
                }


                // The first wire that gets no compiler bit stops the whole pass; wires already
                // handled keep their changes.
                if (!FixOperand(value, numberToRef))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Correct the order of connections. The Or- and Der-Part must related to the same feedback wire.
        /// </summary>
        /// <param name="wire">The FLDWire instance which to swap.</param>
        private void FixNegation(FLDInterface.IFLDWire wire)
        {
            if (wire == null)
            {
                return;
            }
            if (wire.Powerline)
            {
                return;
            }
            FLDInterface.IFLDPartConnection firstPart = wire.Connections[0].AsPartConnection;
            FLDInterface.IFLDPartConnection secPart = (wire.AccessHelper.ConnectionCount >= 2) ? wire.Connections[1].AsPartConnection : null;
            // On a wire with two connections, a double negation cancels out, and a negation in
            // front of a contact without logical operators is moved onto the contact.
            if (wire.AccessHelper.ConnectionCount <= 2)
            {
                if (firstPart != null && secPart != null && firstPart.Negated)
                {
                    if (secPart.Negated)
                    {
                        firstPart.Negated = false;
                        secPart.Negated = false;
                        return;
                    }
                    else if (!secPart.Negated && secPart.Part.GateFacade.FamilyFacade.FamilyType == FLDInterface.FamilyType.Contact
                        && !firstPart.Part.GateFacade.HasLogicalOperators())
                    {
                        firstPart.Negated = false;
                        secPart.Negated = true;
                        return;
                    }
                }
            }
            else if (firstPart != null && firstPart.Negated)
            {
                // On a wire with more connections, the negation of the driver is pushed into every
                // consumer by flipping each of their flags, which keeps the logic the same.
                for (int i = 1; i < wire.AccessHelper.ConnectionCount; i++)
                {
                    // invert every neg. flag of all other connections as well
                    secPart = wire.Connections[i].AsPartConnection;
                    if (secPart != null)
                    {
                        secPart.Negated = !secPart.Negated;
                    }
                }
                firstPart.Negated = false;
            }
        }

        /// <summary>
        /// Swaps q-pin with output if possible.
        /// </summary>
        /// <param name="wire">FLDWire instance.</param>
        /// <returns>True if swap was successful.</returns>
        private static bool QWire(FLDInterface.IFLDWire wire)
        {
            if (wire == null)
            {
                return false;
            }

            // if NegPowerline defined, of course no box, but this part is a gate
            if (wire.PlusGeneratorWireData().HasOperand)
            {
                return false;
            }

            if (wire.Connections[0].AsReference != null)
            {
                //first connection is a reference, no box.
                return false;
            }

            var pingate = wire.Connections[0].AsPartConnection;

            // Only an unnegated Q output can take over the box's own Q operand.
            if (!(pingate.UId.Equals(PinNames.Q) && !pingate.Negated))
            {
                return false;
            }
            var part = pingate.Part;

            FamilyType family = part.GateFacade.FamilyFacade.FamilyType;
            switch (family)
            {
                case FamilyType.FlipFlop:
                    IFLDReference r0;
                    // The wire gets the box's Q reference when one exists, and null otherwise.
                    if (part.AccessHelper.TryGetReference(PinNames.Q_FLIPFLOP, out r0))
                    {
                        //packaging
                        wire.PlusGeneratorWireData().Reference = r0;
                    }
                    else
                    {
                        wire.PlusGeneratorWireData().Reference = null;
                    }
                    break;
                case FamilyType.Timer:
                    IFLDReference r1;
                    if (part.AccessHelper.TryGetReference(PinNames.Q_TIMER, out r1))
                    {
                        //packaging
                        wire.PlusGeneratorWireData().Reference = r1;
                    }
                    else
                    {
                        wire.PlusGeneratorWireData().Reference = null;
                    }
                    break;
                case FamilyType.Counter:
                    IFLDReference r2;
                    if (part.AccessHelper.TryGetReference(PinNames.Q_COUNTER, out r2))
                    {
                        //packaging
                        wire.PlusGeneratorWireData().Reference = r2;
                    }
                    else
                    {
                        wire.PlusGeneratorWireData().Reference = null;
                    }
                    break;
            }
            // This always returns true and marks the Q pin to generate nothing; families other
            // than flip-flop, timer and counter reach this point with their reference unchanged.
            return pingate.GenerateNothing = true;
        }

        /// <summary>
        /// Method that swaps wires without a reference.
        /// </summary>
        /// <param name="wire">The instance of the wire to swap.</param>
        /// <returns>True if it is possible to swap wire, otherwise false.</returns>
        private bool ShortWire(FLDInterface.IFLDWire wire)
        {
            if (wire == null)
            {
                return false;
            }

            // if NegPowerline defined, of course no box, but this part is a gate
            if (wire.PlusGeneratorWireData().HasOperand)
            {
                return false;
            }

            // A short wire joins exactly two part connections, and its driver must not be a
            // reference.
            if (wire.AccessHelper.ConnectionCount != 2
                || wire.Connections[0] is FLDInterface.IFLDReference)
            {
                return false;
            }

            var firstPartConnection = wire.Connections[0].AsPartConnection;
            var secondPartConnection = wire.Connections[1].AsPartConnection;
            TypeClass type = (firstPartConnection == null) ? TypeClass.Unknown : firstPartConnection.Pin.Type;
            if (secondPartConnection == null || secondPartConnection.Part.Gate.CannotBeShortWire(secondPartConnection.Pin))
            {
                return false;
            }

            var prior = Priority(wire, 0, type);
            if (prior < 0)
            {
                return false;
            }

            var succ = Priority(wire, 1, type);
            if (succ < 0)
            {
                return false;
            }

            // The wire is short only when its consumer comes right after its producer in
            // GenerateList, for example producer at index 4 and consumer at 5, so the value can
            // stay in the result without a temporary.
            if (wire.PlusGeneratorWireData().Short = prior + 1 == succ)
            {
                //OPT: packaging
                wire.PlusGeneratorWireData().OpType = type;
            }
            return wire.PlusGeneratorWireData().Short;
        }

        /// <summary>
        /// Method that determines the priority of the wire to swap by the index of the part which to find 
        /// in the IGenerate list.
        /// </summary>
        /// <param name="wire">The wire which to swap.</param>
        /// <param name="index">Defines which connection to analyze.</param>
        /// <param name="type">Defines which type that the connection must have.</param>
        /// <returns>The index of the part in the IGenerate list.</returns>
        private int Priority(FLDInterface.IFLDWire wire, int index, TypeClass type)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }
            var pg = wire.Connections[index].AsPartConnection;
            if (pg == null)
            {
                return -1;
            }

            var part = pg.Part;
            FLDInterface.IFLDPartConnection priorPartConnection = null;
            switch (index)
            {
                case 0:
                    // begin of wire
                    priorPartConnection = part.LastConnection(type);
                    break;
                case 1:
                    // end of wire
                    priorPartConnection = part.FirstConnection(type);
                    break;
                default:
                    System.Diagnostics.Debug.Assert(false, "index out of bounds");
                    break;
            }

            // The connection must be the last output of the producer or the first input of the
            // consumer of the given type; otherwise the value would be overwritten or consumed out
            // of order.
            if (wire.Connections[index] != priorPartConnection)
            {
                return -1;
            }

            return this.Net.GenerateList.IndexOf(part);
        }


        /// <summary>
        /// If possible this optimization opens wires that have more than 2 connections.
        /// </summary>
        /// <param name="wire">The wire instance.</param>
        /// <returns>True if it is possible to open the wire.</returns>
        private static bool LongWireSimpleAssignment(FLDInterface.IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            int wires = 0;
            foreach (var partConnection in wire.AccessHelper.GetPartConnections())
            {
                if (partConnection == null)
                {
                    continue;
                }

                // The first part connection is the driver and is skipped; every later consumer
                // must be a single unnegated coil with nothing on its STK2 pin.
                if (0 < wires++ && partConnection.Part != null && !IsSingleCoilSimpleAssignment(partConnection.Part))
                {
                    return false;
                }
            }
            wire.PlusGeneratorWireData().LongSimpleAssign = true;
            return true;
        }

        /// <summary>
        /// Method that determined if a coil is a single coil simple assignment.
        /// </summary>
        /// <param name="part">The coil which to check.</param>
        /// <returns>True if it is single coil simple assignment, otherwise false.</returns>
        private static bool IsSingleCoilSimpleAssignment(FLDInterface.IFLDPart part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            if (part.GateFacade.IsCoilType())
            {
                FLDInterface.IFLDPartConnection leftvert;
                part.AccessHelper.TryGetConnection(PinNames.CONTACT_COIL_STK2, out leftvert);

                FLDInterface.IFLDPartConnection firstInputConnection = part.GateFacade.GetFirstInputConnection();
                if (leftvert != null && leftvert.Wire == null && !firstInputConnection.Negated)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Method that fixes which reference must be the reference from a FLDWire-item. 
        /// Also if the FLDWirte-item must be generate the register, which it stand for.
        /// </summary>
        /// <param name="wire">The FLDWire-item which to check</param>
        /// <param name="numberToRef">A collection of all references. With this method it will be extended.</param>
        /// <returns>False if no compiler bit could be assigned, otherwise true.</returns>
        private bool FixOperand(FLDInterface.IFLDWire wire, IDictionary<int, object> numberToRef)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            // A powerline that already has an operand needs no reference.
            if (wire.PlusGeneratorWireData().HasOperand && wire.Powerline)
            {
                return true;
            }
            if (!wire.Layer.IsLayerCode)
            {
                return true;
            }

            FLDInterface.IFLDWireConnection wConnection = wire.Connections[0];
            if (wConnection is FLDInterface.IFLDReference)
            {
                if ((wConnection as FLDInterface.IFLDReference).Ident.Scope == OperandScope.Constant)
                {
                    wire.PlusGeneratorWireData().OpType = TypeClass.Constant;
                }
                else
                {
                    wire.PlusGeneratorWireData().OpType = wConnection.AsReference.Operand.Type.TypeClass;
                }
            }
            else
            {
                wire.PlusGeneratorWireData().OpType = wConnection.AsPartConnection.Pin.Type;
            }

            // The first reference on the wire becomes its operand, and the method returns there.
            foreach (FLDInterface.IFLDReference reference in wire.AccessHelper.GetReferences())
            {
                wire.PlusGeneratorWireData().Reference = reference;
                return true;
            }

            if (wire.PlusGeneratorWireData().Short)
            {
                return true;
            }

            bool isSplit = true;
            foreach (FLDInterface.IFLDWireConnection connection in wire.AccessHelper.GetConnections())
            {
                // When every connection is split or commutative, the value never has to be stored,
                // so no bit is taken.
                isSplit = isSplit && (connection.AsPartConnection.PlusGeneratorConnectionData().Split || connection.AsPartConnection.PlusGeneratorConnectionData().Commutative);
            }

            if (isSplit)
            {
                return true;
            }

            if (!wire.PlusGeneratorWireData().PlusGenLDBool)
            {
                if (wire.PlusGeneratorWireData().Reference == null)
                {
                    // A null result means the supply of compiler bits is used up, which makes the
                    // compile fail.
                    IIdent ident = this.Net.TempIdentContainer.GetNewCompilerBit();

                    if (ident == null)
                    {
                        return false;
                    }

                    wire.PlusGeneratorWireData().Reference = this.Net.TempIdentContainer.NewCompilerBitReference(ident);
                }
                else
                {
                    if (numberToRef.ContainsKey(wire.PlusGeneratorWireData().Reference.UId))
                    {
                        // When a string is stored for a UId, a register is already assigned;
                        // otherwise the UId itself is stored, which means no register.
                        if (!(numberToRef[wire.PlusGeneratorWireData().Reference.UId] is string))
                        {
                            //(PLUS_GenNax ist keine String)
                            numberToRef[wire.PlusGeneratorWireData().Reference.UId] = wire.PlusGeneratorWireData().Reference.UId;
                        }
                    }
                    else
                    {
                        var str = GetRegister(wire, numberToRef);
                        if (str == null)
                        {
                            numberToRef[wire.PlusGeneratorWireData().Reference.UId] = wire.PlusGeneratorWireData().Reference.UId;
                        }
                        else
                        {
                            numberToRef[wire.PlusGeneratorWireData().Reference.UId] = str;
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Method that takes a valid non-critical register. 
        /// </summary>
        /// <param name="wire">The wire which must be assigned to a register.</param>
        /// <param name="hash">A hash from references to registers to prevent the two wires are assigned to the same register.</param>
        /// <returns>A non-critical register.</returns>
        private string GetRegister(FLDInterface.IFLDWire wire, IDictionary<int, object> hash)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }
            MachineModel.RegisterType[] register = MachineModel.GetRegister(CompilerSettingsFLD.GetTargetType(Net));
            string nonCriticalRegister = null;
            for (int i = 0; i < register.Length; i++)
            {
                // RLO and the accumulators are left out because code generation uses them between
                // operations, and registers already in the hash are taken.
                if (
                    !register[i].Name.Equals("RLO") &&
                    !register[i].Name.Equals("ACCU") &&
                    !register[i].Name.Equals("ACCU1") &&
                    !hash.Values.Contains(register[i].Name))
                {
                    // A Bool operand takes only a Bool register; any other type takes an unlimited
                    // or non-Bool register. The first fitting one in the model's order is chosen,
                    // and null means none is free.
                    if (wire.PlusGeneratorWireData().Reference.Operand.Type.TypeClass == TypeClass.Bool
                        && register[i].Usage == MachineModel.RegisterUsage.Bool)
                    {
                        nonCriticalRegister = register[i].Name;
                        break;
                    }

                    if (wire.PlusGeneratorWireData().Reference.Operand.Type.TypeClass != TypeClass.Bool
                        && (register[i].Usage == MachineModel.RegisterUsage.OtherUnlimited || register[i].Usage == MachineModel.RegisterUsage.NonBoolOnly))
                    {
                        nonCriticalRegister = register[i].Name;
                        break;
                    }
                }
            }
            return nonCriticalRegister;
        }


        /// <summary>
        /// Method that tests if a coil is single contact by check the present for a feedback and a input wire. 
        /// If feedback is present will it set the negated powerline contact to true.
        /// If input wire is present the method return false.
        /// </summary>
        /// <param name="part">The part which shall analyzed</param>
        /// <returns>True if part is single contact, false if part input wire is present.</returns>
        private static bool SingleContact(FLDInterface.IFLDPart part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            var excitation = part.AccessHelper.GetConnection(PinID.Get(PinNames.Q_FLIPFLOP));
            if (part.GateFacade.FamilyFacade.FamilyType != FLDInterface.FamilyType.Contact)
            {
                return false;
            }

            FLDInterface.IFLDWire negpowerline;
            part.AccessHelper.TryGetWire(PinNames.CONTACT_COIL_STK, out negpowerline);
            if (negpowerline == null)
            {
                return false;
            }

            if (!negpowerline.Powerline)
            {
                return false;
            }

            // A negated excitation on a powerline contact marks the contact as negated-powerline
            // and disables the single-contact optimization.
            if (excitation.Negated)
            {
                part.NegatedPowerlineContact = true;
                return false;
            }

            var excite = excitation.Wire;
            if (excite == null)
            {
                return false;
            }

            FLDInterface.IFLDWire coil;
            part.AccessHelper.TryGetWire(PinNames.CONTACT_COIL_STK2, out coil);
            if (coil == null)
            {
                return false;
            }

            // With more than one consumer on the output, the powerline value has to be
            // materialized as a Bool.
            if (coil.AccessHelper.ConnectionCount != 2)
            {
                negpowerline.PlusGeneratorWireData().PlusGenLDBool = true;
                return false;
            }

            // The coil wire reuses the excitation reference directly, so the contact produces no
            // code of its own.
            coil.PlusGeneratorWireData().Reference = excite.Connections[0] as FLDInterface.IFLDReference;

            return part.Single = true;
        }

        /// <summary>
        /// Method that collects all identity wires.
        /// </summary>
        /// <returns>A list of all identity wires.</returns>
        private IFLDList<IGenerate> GatherIdentityWires()
        {
            IFLDList<IGenerate> remaining = TypedVector<IGenerate>.Create();
            foreach (var wire in this.Net.Wires.Values)
            {
                if (IsIdentityWire(wire))
                {
                    remaining.Add(wire);
                }
            }
            return remaining;
        }

        /// <summary>
        /// Method that determined if a wire is an identity wire.
        /// </summary>
        /// <param name="wire">The wire which shall be analyzed.</param>
        /// <returns>True if wire is an identity wire.</returns>
        private bool IsIdentityWire(FLDInterface.IFLDWire wire)
        {
            if (wire == null)
            {
                return false;
            }

            if (!(wire.Connections[0] is FLDInterface.IFLDReference) || wire.Powerline)
            {
                return false;
            }

            for (int i = 1; i < wire.AccessHelper.ConnectionCount; i++)
            {
                if (wire.Connections[i] is FLDInterface.IFLDReference)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Method that reordering the part of a GenerateList first after the number of its dependency and second 
        /// it try to give the part the pencil in first place.
        /// </summary>
        /// <param name="sequence">The IGenerate list which shall be reordered.</param>
        /// <returns>A reordered IGenerate list.</returns>
        private IFLDList<IGenerate> ReorderPart(IFLDList<IGenerate> sequence)
        {
            // sorted[i] is the output position of sequence[i]; depend[i] counts unplaced input
            // predecessors, and -1 marks items already placed.
            IFLDList<IGenerate> result = sequence.Clone() as IFLDList<IGenerate>;
            int anzahl = sequence.Count;
            int[] sorted = new int[anzahl];
            int[] depend = new int[anzahl];
            int cnt = -1;
            IGenerate pencil = null;
            bool finished = false;

            IFLDList<FLDInterface.IFLDPart> waiting = GetTerminals(true);
            // This walks backward from the sinks, giving each part a depth of one more than its
            // deepest successor; a part with several predecessors is reset to 1.
            for (int i = waiting.Count - 1; i >= 0; i--)
            {
                IFLDList<IGenerate> preparts = PredParts(waiting[i]);
                if (preparts.Count > 1)
                {
                    waiting[i].Depth = 1;
                }
                else
                {
                    IFLDList<IGenerate> successors = SuccParts(waiting[i]);
                    if (successors.Count > 0)
                    {
                        foreach (FLDInterface.IFLDPart gate in successors)
                        {
                            if (waiting[i].Depth <= gate.Depth)
                            {
                                waiting[i].Depth = gate.Depth + 1;
                            }
                        }
                    }
                    else
                    {
                        waiting[i].Depth = 1;
                    }
                }
                foreach (FLDInterface.IFLDPart p in preparts)
                {
                    // Predecessors are put in front and i is raised so the current index still
                    // points to the item being processed while the processed tail is removed.
                    waiting.Insert(0, p);
                    i++;
                }

                waiting.RemoveAt(waiting.Count - 1);
            }

            for (int i = 0; i < result.Count; i++)
            {
                IFLDList<FLDInterface.IFLDPart> parts = TypedVector<FLDInterface.IFLDPart>.Create();
                foreach (var connection in (result[i] as FLDInterface.IFLDPart).AccessHelper.GetConnections())
                {
                    if (connection.Pin.Dir == PinDirection.Inp && connection.Wire != null && connection.Wire.FirstPart() != null && !parts.Contains(connection.Wire.FirstPart()))
                    {
                        parts.Add(connection.Wire.FirstPart());
                    }
                }
                depend[i] = parts.Count;
            }

            while (!finished)
            {
                finished = true;
                for (int i = 0; i < anzahl; i++)
                {
                    IFLDList<IGenerate> dumm = TypedVector<IGenerate>.Create();
                    for (int j = 0; j < anzahl; j++)
                    {
                        if (depend[j] == 0)
                        {
                            dumm.Add(sequence[j]);
                        }
                    }
                    
                    // When several parts are ready, the deepest one fed by the last placed part
                    // comes first, then the deepest of the others, and only that index may be
                    // placed in this pass.
                    if (dumm.Count > 1)
                    {
                        FLDInterface.IFLDPart prefer = null;
                        FLDInterface.IFLDPart best = null;
                        foreach (FLDInterface.IFLDPart candidate in dumm)
                        {
                            IFLDList<IGenerate> prevs = PredParts(candidate);
                            if (prevs.Count > 0)
                            {
                                if (prevs.Contains(pencil))
                                {
                                    if (prefer == null || candidate.Depth > prefer.Depth)
                                    {
                                        prefer = candidate;
                                        continue;
                                    }
                                }
                                if (best == null || candidate.Depth > best.Depth)
                                {
                                    best = candidate;
                                    continue;
                                }
                            }
                            else if (best == null || candidate.Depth > best.Depth)
                            {
                                best = candidate;
                                continue;
                            }
                        }
                        if (sequence.IndexOf((prefer != null) ? prefer : best) != i)
                        {
                            continue;
                        }
                    }

                    if (depend[i] == 0)
                    {
                        sorted[i] = ++cnt;
                        finished = false;
                        pencil = sequence[i];
                        result[sorted[i]] = sequence[i];
                        depend[i] = -1;
                        IFLDList<IGenerate> sucs = TypedVector<IGenerate>.Create();
                        // Placing a part lowers the count of both its input drivers and the
                        // consumers of its outputs; these index lookups assume both are in the
                        // sequence.
                        foreach (FLDInterface.IFLDPartConnection p in (sequence[i] as FLDInterface.IFLDPart).Connections.Values)
                        {
                            if (p.Pin.Dir == PinDirection.Inp && p.Wire != null && p.Wire.FirstPart() != null && !sucs.Contains(p.Wire.FirstPart()))
                            {
                                sucs.Add(p.Wire.FirstPart());
                            }
                            else if (p.Pin.Dir == PinDirection.Out && p.Wire != null && p.Wire.LastParts() != null)
                            {
                                foreach (FLDInterface.IFLDPart part in p.Wire.LastParts())
                                {
                                    if (!sucs.Contains(part))
                                    {
                                        sucs.Add(part);
                                    }
                                }
                            }
                        }
                        for (int j = 0; j < sucs.Count; j++)
                        {
                            int k = sequence.IndexOf(sucs[j]);
                            depend[k]--;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Method that calculates the depth of each part of a net.
        /// </summary>
        /// <returns>A list of all sources parts.</returns>
        private IFLDList<IGenerate> DepthCalc()
        {
            var start = GetTerminals(true);

            IFLDList<IGenerate> result = TypedVector<IGenerate>.Create();
            IGenerate item;
            int mark = 1;
            int nxt = start.Count;
            // Terminals are used as a work queue from the end; each time the queue length of a
            // level runs out, mark goes up by one level.
            for (int i = start.Count - 1; i >= 0; i--)
            {
                if (nxt == 0)
                {
                    nxt = start.Count;
                    mark++;
                }
                if (mark == 1)
                {
                    start[i].Depth = mark;
                    result.Add(start[i]);
                }

                foreach (var connection in start[i].AccessHelper.GetConnections())
                {
                    if (connection.Pin.Dir == PinDirection.Inp && connection.Wire != null)
                    {
                        FLDInterface.IFLDPart part = connection.Wire.FirstPart();
                        if (part != null)
                        {
                            // Wire depth is raised to at least one more than the consuming level,
                            // so a wire used on several levels ends up with the deepest level.
                            item = (IFLDWire) this.Net.Wires[connection.Wire.UId];
                            (item as FLDInterface.IFLDWire).PlusGeneratorWireData().OpType = connection.Pin.Type;
                            if (item.Depth <= mark)
                            {
                                item.Depth = mark + 1;
                                if (!result.Contains(item))
                                {
                                    result.Add(item);
                                }
                                start.Insert(0, part); //part
                                i++;
                            }
                        }
                    }
                }
                nxt--;
                start.RemoveAt(start.Count - 1);
            }
            // exchange
            for (int i = 0; i < result.Count; i++)
            {
                for (int j = i + 1; j < result.Count; j++)
                {
                    if (result[j].Depth >= result[i].Depth)
                    {
                        item = result[j];
                        result[j] = result[i];
                        result[i] = item;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Method that returns a list with all parts of a net which has no dependency to other parts.
        /// </summary>
        /// <param name="right">True if it must sorted from right to left.</param>
        /// <returns>All sources parts of a net.</returns>
        private IFLDList<FLDInterface.IFLDPart> GetTerminals(bool right)
        {
            IFLDList<FLDInterface.IFLDPart> terminals = TypedVector<FLDInterface.IFLDPart>.Create();
            foreach (var part in this.Net.Parts.Values)
            {
                if (right)
                {
                    if (SuccParts(part).Count == 0 && !terminals.Contains(part))
                    {
                        terminals.Add(part);
                    }
                }
                else
                {
                    if (PredParts(part).Count == 0 && !terminals.Contains(part))
                    {
                        terminals.Add(part);
                    }
                }
            }
            return terminals;
        }


        /// <summary>
        /// Method that returns a list with all successors parts of a certain part.
        /// </summary>
        /// <param name="part">The part which successors must be found.</param>
        /// <returns>A list with all successors parts of a certain part.</returns>
        private IFLDList<IGenerate> SuccParts(FLDInterface.IFLDPart part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            IFLDList<IGenerate> succ = TypedVector<IGenerate>.Create();
            foreach (FLDInterface.IFLDPartConnection connection in part.AccessHelper.GetConnections())
            {
                if (connection.Pin.Dir == PinDirection.Out && connection.Wire != null)
                {
                    var part1 = connection.Wire.LastParts();
                    if (part1 != null)
                    {
                        foreach (FLDInterface.IFLDPart gate in part1)
                        {
                            if (!succ.Contains(gate))
                            {
                                succ.Add(gate);
                            }
                        }
                    }
                }
            }
            return succ;
        }


        /// <summary>
        /// Method that generates an IGenerate-list parallel to an IGenerate-list with FLDWires. 
        /// </summary>
        /// <param name="sequence">The IGenerate-list with FLDWires in it.</param>
        /// <returns>An IGenerate-list parallel to the given one.</returns>
        private IFLDList<IGenerate> CreatePartSequence(IFLDList<IGenerate> sequence)
        {
            IFLDList<IGenerate> parts = TypedVector<IGenerate>.Create();
            for (int i = 0; i < sequence.Count; i++)
            {
                // Depth 1 items are terminal parts; every other item is a wire, which stands for
                // its driving part, and each part is added once.
                if (sequence[i].Depth == 1)
                {
                    parts.Add(sequence[i]);
                }
                else
                {
                    FLDInterface.IFLDPart part = (sequence[i] as FLDInterface.IFLDWire).FirstPart();
                    if (!parts.Contains(part))
                    {
                        parts.Add(part);
                    }
                }
            }
            return parts;
        }

        /// <summary>
        /// Method that generates the generate IList.
        /// </summary>
        /// <returns>The generate IList.</returns>
        private IFLDList<IGenerate> CreateWireSequence()
        {
            //at first: the flows generate
            IFLDList<IGenerate> gen = TypedVector<IGenerate>.Create();
            IFLDList<IGenerate> graph = TypedVector<IGenerate>.Create();
            IFLDList<IGenerate> roots = TypedVector<IGenerate>.Create();
            IFLDList<IGenerate> remaining = TypedVector<IGenerate>.Create();
            List<int> bits = MarkWires();
            IGenerate pencil;

            foreach (IFLDList<IGenerate> flow in m_Flows)
            {
                pencil = flow[0];
                graph.Add(pencil);
                roots.Add(flow[flow.Count - 1]);
                // Only flows whose start has no delay and no predecessor can be placed at the
                // start.
                if (pencil.Delays.Count == 0 && GetPreviousItems(pencil).Count == 0)
                {
                    remaining.Add(pencil);
                }
            }

            pencil = null;
            while ((remaining = Nominate(remaining, pencil)).Count > 0)
            {
                pencil = remaining[0];
                IFLDWire wire = pencil as IFLDWire;
                // A flow start is placed only while its bit is free: taking it removes the bit,
                // and a wire ending a flow gives one back, which limits how many flow values are
                // live at once.
                if (!graph.Contains(pencil)
                    || pencil is FLDInterface.IFLDPart
                    || (wire != null && wire.PlusGeneratorWireData().Reference != null
                        && bits.Contains(wire.PlusGeneratorWireData().Reference.UId)))
                {
                    if (wire != null && wire.PlusGeneratorWireData().Reference != null)
                    {
                        bits.Remove(wire.PlusGeneratorWireData().Reference.UId);
                    }
                    gen.Add(pencil);
                    remaining.Remove(pencil);
                    AddNominators(remaining, pencil, gen);
                    if (roots.Contains(pencil) && wire != null)
                    {
                        bits.Add(wire.PlusGeneratorWireData().Reference.UId);
                    }
                }
            }
            return gen;
        }

        /// <summary>
        /// Method that marks the wires to generate the LD-Code.
        /// </summary>
        /// <returns>Marked netelements to generate LD-Code.</returns>
        private List<int>  MarkWires()
        {
            int cnt = m_Flows.Count;
            List<int> bits = new List<int>();
            for (int i = 0; i < cnt; i++)
            {
                // One bit per flow, numbered from 1, is compared against reference UIds.
                bits.Add((i + 1));
            }
            return bits;
        }


        /// <summary>
        /// Method that selects the last but one part sequence as long as this sequence was not already immortalized. 
        /// If all sequence preceding this sequence, it was already immortalized.
        /// </summary>
        /// <param name="noms">Part sequences which was already immortalized.</param>
        /// <param name="prev">Last but one immortalized part sequence.</param>
        /// <returns>The part sequence to immortalize.</returns>
        private IFLDList<IGenerate> Nominate(IFLDList<IGenerate> noms, IGenerate prev)
        {
            // moves branches down if less depth before
            if (noms.Count <= 1)
            {
                return noms;
            }

            IGenerate exnom;
            if (prev != null && prev.Depth > 1)
            {
                // lower branches before higher ones
                for (int i = 0; i < noms.Count; i++)
                {
                    // After a deep item, a terminal or a sibling output of the same part comes
                    // next so that its value is used at once.
                    if (noms[i].Depth == 1 || (prev as IFLDWire).FirstPart() == (noms[i] as IFLDWire).FirstPart())
                    {
                        exnom = noms[i];
                        noms.RemoveAt(i);
                        noms.Insert(0, exnom);
                        return noms;
                    }
                }
                // successors first
                IFLDList<IGenerate> sucs = GetNextItems(prev, true, TypeClass.Unknown);
                for (int i = sucs.Count - 1; i >= 0; i--)
                {
                    if (noms.Contains(sucs[i]))
                    {
                        noms.Remove(sucs[i]);
                        noms.Insert(0, sucs[i]);
                        return noms;
                    }
                }
            }

            // equals before otherwise the first one with highest depth
            exnom = noms[0];
            // This picks the first item with the highest depth.
            for (int i = 1; i < noms.Count; i++)
            {
                if (noms[i].Depth > exnom.Depth)
                {
                    exnom = noms[i];
                }
            }
            noms.Remove(exnom);
            noms.Insert(0, exnom);
            return noms;
        }


        /// <summary>
        /// Method that collects all unimmortalized items that lies succesivlly succeeding immortalized 
        /// items from the immortalized sequence.
        /// </summary>
        /// <param name="noms">The list of not immortalized items.</param>
        /// <param name="cur">The item which shall be immortalize.</param>
        /// <param name="gen">The list of immortalized items.</param>
        private void AddNominators(IFLDList<IGenerate> noms, IGenerate cur, IFLDList<IGenerate> gen)
        {
            IFLDList<IGenerate> sucs = GetNextItems(cur, false, TypeClass.Unknown);
            foreach (IFLDList<IGenerate> flow in m_Flows)
            {
                foreach (IGenerate fl in flow)
                {
                    if (fl.Delays.Contains(cur) && !sucs.Contains(fl))
                    {
                        sucs.Add(fl);
                    }
                }
            }

            for (int i = sucs.Count - 1; i >= 0; i--)
            {
                IFLDList<IGenerate> preds = GetPreviousItems(sucs[i]);
                foreach (IGenerate del in sucs[i].Delays)
                {
                    if (!preds.Contains(del))
                    {
                        preds.Add(del);
                    }
                }

                // A successor becomes ready only when all its predecessors and delays are already
                // generated.
                foreach (IGenerate pred in preds)
                {
                    if (!gen.Contains(pred))
                    {
                        sucs.RemoveAt(i);
                        break;
                    }
                }
            }
            foreach (IGenerate suc in sucs)
            {
                if (!noms.Contains(suc))
                {
                    noms.Add(suc);
                }
            }
        }

        /// <summary>
        /// Method that takes the next item of a IGenerate items in the netlist "behind" it or its references. 
        /// The next items can be filter by the type parameter.
        /// </summary>
        /// <param name="g">The instance of the IGenerate item of which the next item must be took.</param>
        /// <param name="sorted">Parameter if the items shall be sorted.</param>
        /// <param name="typed">The type by which the items shall be filtered.</param>
        /// <returns>A list with the next items.</returns>
        private IFLDList<IGenerate> GetNextItems(IGenerate g, bool sorted, TypeClass typed)
        {
            IFLDList<IGenerate> sucs = TypedVector<IGenerate>.Create();
            if (g is FLDInterface.IFLDPart)
            {
                return sucs;
            }

            IFLDList<FLDInterface.IFLDPart> parts = (g as FLDInterface.IFLDWire).LastParts();
            if (parts == null)
            {
                return sucs;
            }

            foreach (FLDInterface.IFLDPart part in parts)
            {
                // A depth 1 part is a terminal and counts as a successor itself; deeper parts lead
                // on to their output wires.
                if (part.Depth == 1)
                {
                    sucs.Add(part);
                }
                else
                {
                    IFLDList<IGenerate> pr = GetOutWiresFromPart(part, typed);
                    sucs.AddRange(pr);
                }
            }

            if (!sorted)
            {
                return sucs;
            }

            for (int i = 0; i < sucs.Count; i++)
            {
                for (int j = i + 1; j < sucs.Count; j++)
                {
                    if (sucs[j].Depth < sucs[i].Depth)
                    {
                        IGenerate vert = sucs[j];
                        sucs[j] = sucs[i];
                        sucs[i] = vert;
                    }
                }
            }
            return sucs;
        }


        /// <summary>
        /// Method that takes an FLDWire which outgoing from an Ifldpart that can be filter by a typ.
        /// </summary>
        /// <param name="part">The iFLDPart instance, which outgoing wires must be found.</param>
        /// <param name="type">Flag which typ must be given.</param>
        /// <returns>An list with outgoing wires from the parameter part.</returns>
        private IFLDList<IGenerate> GetOutWiresFromPart(FLDInterface.IFLDPart part, TypeClass type)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }
            IFLDList<IGenerate> result = TypedVector<IGenerate>.Create();
            foreach (FLDInterface.IFLDPartConnection connection in part.AccessHelper.GetConnections())
            {
                if (connection.Wire != null)
                {
                    FLDInterface.IFLDPinInstance pin = connection.Pin;
                    if (pin.Dir == PinDirection.Out)
                    {
                        if (type == TypeClass.Unknown || pin.Type == type)
                        {
                            var part1 = connection.Wire.LastParts();
                            if (part1 != null)
                            {
                                result.Add(connection.Wire);
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Method that takes all previous items from a IGenerate item or its references.
        /// </summary>
        /// <param name="g">The IGenerate instance.</param>
        /// <returns>All previous items of the parameter.</returns>
        private IFLDList<IGenerate> GetPreviousItems(IGenerate g)
        {
            IFLDList<IGenerate> pred = TypedVector<IGenerate>.Create();
            foreach (FLDInterface.IFLDPartConnection connection in ((g is FLDInterface.IFLDPart ?
                g as FLDInterface.IFLDPart : (g as FLDInterface.IFLDWire).FirstPart()).AccessHelper.GetConnections()))
            {
                // Only wires with a set depth count as predecessors.
                if (connection.Pin.Dir == PinDirection.Inp && connection.Wire != null && connection.Wire.Depth > 0)
                {
                    pred.Add(connection.Wire);
                }
            }
            return pred;
        }

        /// <summary>
        /// Method that takes the networks first parts.
        /// </summary>
        /// <returns>First networks parts.</returns>
        private IFLDList<IGenerate> DefaultChain()
        {
            IFLDList<IGenerate> result = TypedVector<IGenerate>.Create();
            foreach (FLDInterface.IFLDPart part in m_Order)
            {
                if (m_Dependencies[0].Contains(part))
                {
                    result.Add(part);
                    return result;
                }
            }
            // When no level-0 part is in feedback order, the first level-0 entry is used; this
            // requires level 0 to be non-empty.
            result.Add(m_Dependencies[0][0]);
            return result;
        }

        /// <summary>
        /// Method that returns the type of the first IGenrate item.
        /// </summary>
        /// <param name="first">IGenerate item.</param>
        /// <returns>IGenerate type.</returns>
        private static TypeClass IgenType(IGenerate first)
        {
            TypeClass dtype = TypeClass.Unknown;
            FLDInterface.IFLDWire wire = first as FLDInterface.IFLDWire;
            if (wire != null)
            {
                if ((wire).PlusGeneratorWireData().Reference != null &&
                    (wire).PlusGeneratorWireData().Reference.Operand != null)
                {
                    dtype = (wire).PlusGeneratorWireData().Reference.Operand.Type.TypeClass;
                }
            }
            return dtype;
        }

        /// <summary>
        /// Method that compiles the net from its tree after checking it, and finally gives it a LD-Code.
        /// </summary>
        /// <param name="plusFragment">The FLDPlusFragment instance of a net.</param>
        /// <returns>True if the net was compiled, otherwise false.</returns>
        public bool CompilePlusfromTree(IFLDPlusFragment plusFragment)
        {
            // More than one jump or return in a single net is reported as error 34.
            const int LIMIT = 1;
            GeneralInit();

            //---------------------------------
            // ew Rules compile from the tree
            // -> Step 1 check the tree for inconsistencen
            // -> Step 2 generate label
            // -> Step 3 generate the code from the deepest top level boxes
            //---------------------------------
            
            // Generate next UId for compiler generated nets
            this.Net.InitNextNetUId();

            // step 1
            try
            {
                if (this.Net.Tree == null) return false;
                IFLDNode treeRoot = this.Net.Tree.Root;
                if (treeRoot == null)
                {
                    // empty network net
                    return false;
                }
                // PlusTarget is set before the check because the checks may depend on the target;
                // it is set again before parsing.
                this.Net.Tree.PlusTarget = true;

                ErrorMessage checkError = null;

                // Jumps and returns are counted together here, so a net holding one jump and one
                // return already exceeds the limit.
                if (GetCountOfJumpsInNet() > LIMIT)
                {
                    checkError = new ErrorMessage(null, 34, null);
                }

                CheckJumpInTree jumpCheck = new CheckJumpInTree();
                if (!jumpCheck.CheckIsJumpInTreeValid(this.Net.Tree))
                {
                    checkError = new ErrorMessage("BL_CHECK_1025", 34, null);
                }

                // The tree check runs only when no jump error has been found; a jump error takes
                // precedence over any node error.
                if (checkError == null)
                {
                    checkError = treeRoot.Gate.CheckNode(treeRoot);
                }

                if (checkError != null)
                {
                    // An error without an ID is logged under the generic compile-failed text.
                    if (checkError.ErrorID == null)
                    {
                        CompileUnit.LogMessage("FeedbackBlocklogic", "BL_COMPILE_FAILED", DisplayStrategy.Development, checkError.UId, null);
                    }
                    else
                    {
                        CompileUnit.LogMessage("FeedbackBlocklogic", checkError.ErrorID, DisplayStrategy.Development, checkError.UId, null);
                    }
                    return false;
                }

                // step 2
                GenerateLabels(plusFragment);
                InitializeDebugRlo(plusFragment);

                // step 3
                this.Net.Tree.PlusTarget = true;
                treeRoot.Gate.Parse(treeRoot, plusFragment);

                // Native flags are released only after the whole tree has been parsed, using the
                // last statement as the end of their lifetime.
                this.Net.TempIdentContainer.ClearNativeFlags(plusFragment.LastStatement);
            }
            catch (Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugInformationException)
            {
                // handle this exception always here, self handling from DebugInformationException inner object construction
                // expected reason: out of resources
                // no longer handled as inconsistency in DebugInformationException inner object construction
                string info = String.Format("{0} threw a DIException in the New Rules compile!", this.Net.Name);
                NotifyTypeMessage.showMessageToUser(true, NotifyTypeMessage.NotifyType, info);
                CompileUnit.LogMessage("FeedbackBlocklogic", "BL_COMPILE", DisplayStrategy.Development, -1, null);
                return false;
            }
            catch (Siemens.Welrator.PlcLanguages.IdentManager.OutOfNativeResoucesException)
            {
                this.Net.Dependency.CompileUnit.LogMessage("FeedbackBlocklogic", "BL_RESOURCE_INSUFFICIENCY", DisplayStrategy.Development, -1, null);
                this.Net.Dependency.CompileUnit.LogMessage("FeedbackBlocklogic", "BL_COMPILE", DisplayStrategy.Development, -1, null);
                return false;
            }
            catch (NetException ne)
            {
                string info = String.Format("{0} threw a {1} Exception in the New Rules compile!", this.Net.Name,ne.GetType().ToString());
                info += "\r\n";
                info += "Message:\r\n";
                info += ne.Message;
                info += "\r\nStack:\r\n";
                info += ne.StackTrace;
                NotifyTypeMessage.showMessageToUser(true, NotifyTypeMessage.NotifyType, info);
                CompileUnit.LogMessage("FeedbackBlocklogic", "BL_COMPILE", DisplayStrategy.Development, -1, null);
                return false;
            }
            catch (Exception)
            {
                string info = String.Format("{0} threw an exception in the New Rules compile!", this.Net.Name);
                NotifyTypeMessage.showMessageToUser(true, NotifyTypeMessage.NotifyType, info);
                // Any exception not listed above is shown to the user and then rethrown, unlike
                // the specific cases, which turn into a false result.
                throw;
            }
            
            return true;
        }

        /// <summary>
        /// Method that runs all steps of the new rules compile algorithms with the flooding algorithm.
        /// </summary>
        /// <param name="plusFragment">The FLDPlusFragment instance of a net.</param>
        /// <returns>True if algorithms runs successfully, otherwise false.</returns>
        public bool FloodingAlgorithm(IFLDPlusFragment plusFragment)
        {
            bool jump = false;
            bool ret = false;

            //evaluation
            foreach (var part in this.Net.Parts.Values)
            {
                if (part.Gate != null && !part.GateFacade.ValidForPlusTargets())
                {
                    return false;
                }

                if (part.Gate is IFLDJumpGate)
                {
                    jump = true;
                }
                if (part.Gate is Gates.CoilGates.ReturnGate)
                {
                    ret = true;
                }

                if (part.Gate != null && !part.GateFacade.CheckPart())
                {
                    return false;
                }
            }

            //generate
            GeneralInit();

            // Without the Dependencies flag every part counts as ordered, which turns off Reorder,
            // Splitting and the flow path below, since all of them require an empty m_Order.
            if ((CompilerSettingsFLD.GetOptimizationFlags(this.Net) & OptimizationFlags.Dependencies) == 0)
            {
                foreach (var part in this.Net.Parts.Values)
                {
                    m_Order.Add(part);
                }
            }
            else
            {
                MakeOrder();
            }

            // The flow-based sequence is used only when ReduceTemp is set and the feedback order
            // is empty; any feedback part forces the dependency-list path.
            if ((CompilerSettingsFLD.GetOptimizationFlags(this.Net) & OptimizationFlags.ReduceTemp) != 0 && m_Order.Count == 0)
            {
                Flows();
                MergeFlows();
                GenerateList = CreatePartSequence(CreateWireSequence());
            }
            else
            {
                MakeDependencies();
                // Each pass moves one chain into GenerateList and recomputes the depths of the
                // rest against it, so the loop ends only once every part has been placed.
                while (m_Dependencies.Count > 0)
                {
                    DependencylistsToGeneratelist(GetChain());
                }

                // Reordering is skipped for nets with feedback, because it would break the chain
                // order built from m_Order.
                if (this.Net.Parts.Count > 0 && m_Order.Count == 0 && (CompilerSettingsFLD.GetOptimizationFlags(this.Net) & OptimizationFlags.Reorder) != 0)
                {
                    GenerateList = ReorderPart(GenerateList);
                }
            }

            // Splitting needs GenerateList to be final, since MarkSplit compares predecessor
            // positions in it.
            if (this.Net.Parts.Count > 0 && m_Order.Count == 0 && (CompilerSettingsFLD.GetOptimizationFlags(this.Net) & OptimizationFlags.Splitting) != 0)
            {
                MarkSplit(GenerateList, plusFragment);
            }

            // When operands cannot be fixed (no compiler bit left), nothing is generated for the
            // net, native flags are still cleared and the method returns false.
            bool fixedOperands = FixOperand();
            if (fixedOperands)
            {
                GenerateLabels(plusFragment);
                InitializeDebugRlo(plusFragment);
                if (jump)
                {
                    int cnt = GenerateList.Count - 1;
                    if (!(((GenerateList[cnt] as FLDInterface.IFLDPart).Gate) is IFLDJumpGate))
                        return false;
                }

                if (ret)
                {
                    // A net with a return likewise fails unless its final generated part is a
                    // return gate.
                    int cnt = GenerateList.Count - 1;
                    if (!(((GenerateList[cnt] as FLDInterface.IFLDPart).Gate) is IFLDReturnBaseGate))
                        return false;
                }

                // Identity wires (reference to reference) have no part to hang on, so they are
                // appended after all parts and generated last.
                GenerateList.AddRange(GatherIdentityWires());

                foreach (IGenerate gen in GenerateList)
                {
                    gen.Generate(plusFragment);
                }
            }

            this.Net.TempIdentContainer.ClearNativeFlags((IPlusStatement)((IBaseStatementListCompiler)CompileUnit.GetPlusCompiler()).GetLastStatement());

            return fixedOperands;
        }
        #endregion



        #endregion
    }
}
