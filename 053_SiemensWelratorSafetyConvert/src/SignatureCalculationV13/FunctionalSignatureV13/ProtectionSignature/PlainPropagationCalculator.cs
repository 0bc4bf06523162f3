/*
 * Computes an integer signature for a plain source block from its simple propagations and
 * basic-block boundaries. A basic block ends at a labelled net, at an If, Call or Operations node,
 * and at the end of the content. Each end multiplies the running signature by the current
 * multiplier, resets the multiplier to 1 and triples the basic-block factor. Each simple
 * propagation adds 19991 times the factor to the signature and sets the multiplier to 76076 times
 * the factor. Content with no propagations therefore returns 96181 unchanged.
 */
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using static Siemens.Welrator.Safety.Interface.CodeGeneration.GateRelations;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ProtectionSignature
{
    internal class PlainPropagationCalculator : IPlainPropagationCalculator
    {
        private readonly IPropagationInformationCache m_PropagationInformationCache;
        /// <summary>
        /// Overwritten by every simple propagation, not accumulated, so only the last one in a
        /// basic block decides the factor applied at its end.
        /// </summary>
        private int m_Multiplicator;
        private int m_PlainSignature;
        private int m_BasicBlockSignature;

        public PlainPropagationCalculator(IPropagationInformationCache propagationInformationCache)
        {
            if (propagationInformationCache == null)
            {
                throw new System.ArgumentNullException("propagationInformationCache");
            }
            m_PropagationInformationCache = propagationInformationCache;
        }

        /// <summary>
        /// The three fields are reset here, so one instance can be reused for successive blocks.
        /// They hold running state only while a call is in progress.
        /// </summary>
        public int Calculate(IPlainSourceBlockContent content)
        {
            m_PlainSignature = 96181;
            m_Multiplicator = 1;
            m_BasicBlockSignature = 3;

            foreach (var net in content.Nets)
            {
                CalculateForNet(net);
            }

            // Closes the last basic block, so propagations after the final boundary still reach
            // the result.
            CalculateForBasicBlockChange();

            return m_PlainSignature;
        }

        private void CalculateForNet(IFNet fNet)
        {
            if (fNet.StartsWithLabel)
            {
                CalculateForBasicBlockChange();
            }

            foreach (IFNode fNode in fNet.FNodes)
            {
                CalculateForNode(fNode);
            }
        }

        private void CalculateForNode(IFNode fNode)
        {
            // These gate types only end a basic block; their propagations are not counted.
            if (fNode.GateType == GateType.IfNodeType || fNode.GateType == GateType.CallNodeType || fNode.GateType == GateType.OperationsNodeType)
            {
                CalculateForBasicBlockChange();
            }
            else if (m_PropagationInformationCache.HasSimplePropagations(fNode))
            {
                CalculateForPropagations(fNode);
            }
        }

        private void CalculateForPropagations(IFNode fNode)
        {
            int numberOfPropagations = m_PropagationInformationCache.GetSimplePropagationsCount(fNode);

            // Generic gates with more than two inputs count each propagation once per input after
            // the first. Two propagations on a three-input gate count as 4.
            if (GenericsGates.Contains(fNode.GateType))
            {
                int numberOfInputs = fNode.Connections.Inputs.Count();
                if (numberOfInputs > 2)
                {
                    numberOfPropagations = numberOfPropagations * (numberOfInputs - 1);
                }
            }

            for (int idx = 0; idx < numberOfPropagations; idx++)
            {
                CalculateForSimplePropagation();
            }
        }

        /// <summary>
        /// The basic-block factor grows 3, 9, 27 and so on, so the same propagation weighs more in
        /// later basic blocks.
        /// </summary>
        private void CalculateForBasicBlockChange()
        {
            m_PlainSignature *= m_Multiplicator;
            m_Multiplicator = 1;
            m_BasicBlockSignature *= 3;
        }

        private void CalculateForSimplePropagation()
        {
            m_Multiplicator = 76076 * m_BasicBlockSignature;
            m_PlainSignature += 19991 * m_BasicBlockSignature;
        }
    }
}
