/*
 * Base for call-type nodes that sorts a call's child nodes into enable, input, output and in-out
 * connections by their position, and that maps a connected node back to one flat parameter index.
 * Resolving runs the derived class's Setup first, and only then assigns the children. Setup must
 * set the counts and the FirstIndexIsEn and HasRetVal flags, because the assignment reads them.
 * GetOverallIndex later reads the connection lists that this assignment fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    abstract class FCallNodeBase : FClassicNodeBase
    {
        /// <summary>
        /// Position of the enable son among the counted sons. It is treated as enable only when
        /// FirstIndexIsEn is set.
        /// </summary>
        protected const int EnPathNumber = 0;

        /// <summary>
        /// Offset of the first ordinary input: 1 when the first son is the enable input, otherwise
        /// 0. It is set anew on each call gate resolution.
        /// </summary>
        private int m_StartIndexOfInputs;

        protected FCallNodeBase(IClassicNode classicNode, IFNet fNet, FNodeType nodeType, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory, IEnumerable<GateType> supportedGateTypes, IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, IKopFupBlFactory kopFupBlFactory)
            : base(classicNode, fNet, nodeType, pathNumber, fNodeConnectionsEditable, blCommonFactory, supportedGateTypes, usedFModulesResolver, usedFCommunicationResolver, kopFupBlFactory)
        {
            // There is no return value unless Setup sets one, so by default GetOverallIndex
            // reserves no slot for it.
            HasRetVal = false;
        }

        protected int InputsCount { get; set; }

        protected int OutputsCount { get; set; }

        protected int InOutsCount { get; set; }

        protected bool FirstIndexIsEn { get; set; }

        protected bool HasRetVal { get; set; }

        protected sealed override bool GetIsCall()
        {
            return true;
        }

        protected sealed override bool GetIsContact()
        {
            return false;
        }

        protected sealed override bool GetIsInputContactNode()
        {
            return false;
        }

        protected sealed override bool GetIsAckOpParameter()
        {
            return false;
        }

        protected override bool GetIsLibraryParameterWithAllowedStandardReadWrite()
        {
            return false;
        }

        protected abstract void Setup();

        protected sealed override void ResolveInternal()
        {
            Setup();
            ResolveCallGate();
        }

        /// <summary>
        /// The index runs over the inputs, then one slot for a return value if HasRetVal is set,
        /// then one more slot when the called interface declares more outputs than are connected,
        /// then the outputs, then the in-outs. Example: three inputs, a return value, no extra slot
        /// and outputs [a, b] give b the index 3 + 1 + 1 = 5. A node found in none of the lists
        /// gets the sum of all list sizes and slots.
        /// </summary>
        protected int GetOverallIndex(IFNode fNode)
        {
            int index = 0; 
            if (CalculateListIndex(Connections.Inputs, fNode, ref index))
            {
                return index;
            }

            if (HasRetVal)
            {
                index++;
            }

            if (Connections.HasCalledInterface &&
                Connections.BlockInterface.Outputs.Children.Count() > Connections.Outputs.Count())
            {
                index++;
            }

            if (CalculateListIndex(Connections.Outputs, fNode, ref index))
            {
                return index;
            }

            CalculateListIndex(Connections.InOuts, fNode, ref index);
            return index;
        }

        /// <summary>
        /// When the list holds the node, its position is added to index; otherwise the whole list
        /// length is added, so the next list starts after this one. If a node occurs twice, its
        /// first position is used.
        /// </summary>
        private bool CalculateListIndex(IEnumerable <IFNode> collection, IFNode fNode, ref int index)
        {
            IList<IFNode> myCollection = collection.ToList();
            if (myCollection.Contains(fNode))
            {
                index += myCollection.IndexOf(fNode);
                return true;
            }
            else
            {
                index += myCollection.Count;
                return false;
            }
        }

        private void ResolveCallGate()
        {
            AddParentToRoutableOutput();

            // Only sons present in the net are counted, because IterateSons skips the others, so
            // the positions shift when a son is missing.
            int sonCount = 0;
            SetupStartIndexOfInputs();
            
            IterateSons((IFNode son) =>
                        {
                            AddOneSon(sonCount, son);
                            sonCount++;
                        });
        }

        private void SetupStartIndexOfInputs()
        {
            m_StartIndexOfInputs = 0;
            if (FirstIndexIsEn)
            {
                m_StartIndexOfInputs++;
            }
        }

        private void AddOneSon(int sonCount, IFNode son)
        {
            // The enable son is also added as an input, so it takes the first place in
            // Connections.Inputs.
            if (sonCount == EnPathNumber && FirstIndexIsEn)
            {
                ConnectionsEdit.SetEnableInput();
                ConnectionsEdit.AddInput(son);
                return;
            }

            // Example with enable, two inputs and one output: sons 1 and 2 become inputs, son 3
            // becomes the output (3 < 2 + 1 + 1), and sons 4 and up become in-outs.
            if (sonCount < InputsCount + m_StartIndexOfInputs)
            {
                ConnectionsEdit.AddInput(son);
                return;
            }

            if (sonCount < InputsCount + OutputsCount + m_StartIndexOfInputs)
            {
                ConnectionsEdit.AddOutput(son);
                return;
            }

            // Every son beyond the inputs and outputs becomes an in-out; InOutsCount sets no upper
            // bound here.
            ConnectionsEdit.AddInOut(son);
        }
    }
}
