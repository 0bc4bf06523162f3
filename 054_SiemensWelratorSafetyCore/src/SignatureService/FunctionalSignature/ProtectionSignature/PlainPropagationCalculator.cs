/*
 * Computes the propagation signature of a plain source block directly from its networks and nodes.
 * The signature starts at 96181 with a basic-block factor of 3. A network that starts with a
 * label, or a jump or loop node, closes the current basic block. Each simple propagation on a node
 * adds a term and sets a pending multiplier. The working values live in instance fields that
 * Calculate resets, so one instance must not run two calculations at once.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
  [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via IOC")]
  internal class PlainPropagationCalculator : IPlainPropagationCalculator
  {
    private readonly IPropagationInformationCache m_PropagationInformationCache;

    /// <summary>
    /// Pending factor applied at the next basic-block change. A value of 1 means no simple
    /// propagation has occurred since the last change.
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

    public int Calculate(IPlainSourceBlockContent content)
    {
      m_PlainSignature = 96181;
      m_Multiplicator = 1;
      m_BasicBlockSignature = 3;

      foreach (var fNet in content.Nets)
      {
        CalculateForNet(fNet);
      }

      // Write out the rest
      CalculateForBasicBlockChange();

      return m_PlainSignature;
    }

    private void CalculateForNet(IFNet fNet)
    {
      if (fNet.StartsWithLabel)
      {
        CalculateForBasicBlockChange();
      }

      foreach (var node in fNet.FNodes)
      {
        CalculateForNode(node);
      }
    }

    private void CalculateForNode(IFNode fNode)
    {
      // Jump, conditional-jump and loop nodes end the basic block and add no propagation terms
      // themselves.
      if (fNode.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.Jmp
        || fNode.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.Jmpn
        || fNode.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.Loop)
      {
        CalculateForBasicBlockChange();
        return;
      }

      if (!m_PropagationInformationCache.HasSimplePropagations(fNode))
      {
        // no changes to signature
        return;
      }

      CalculateForPropagations(fNode);
    }

    private void CalculateForPropagations(IFNode fNode)
    {
      int count = m_PropagationInformationCache.GetSimplePropagationsCount(fNode);

      // Worked example: a generic gate with 4 inputs and 1 simple propagation gives a count of
      // 1*(4-1) = 3, so three terms are added. With 2 inputs the count stays 1.
      if (Siemens.Welrator.Safety.Interface.CodeGeneration.GateRelations.GenericsGates.Contains(fNode.GateType))
      {
        int paramCount = fNode.Connections.Inputs.Count();

        //generic gates: if more than 2 parameters given,
        //the macro is called each time with one additional parameter.
        if (paramCount > 2)
        {
          count *= paramCount - 1;
        }
      }

      //if propagation occurs multiple times in the same macro, multiply
      //if we have more than one simple propagation
      for (var i = 0; i < count; i++)
      {
        CalculateForSimplePropagation();
      }
    }

    private void CalculateForBasicBlockChange()
    {
      // Worked example: starting at 96181 with factor 3, one propagation makes the signature
      // 156154 and the multiplier 228228. The change then multiplies the signature by 228228,
      // resets the multiplier to 1 and triples the factor to 9. 76076 equals 50023 + 26053, the
      // same cluster value the coded calculation builds.
      m_PlainSignature *= m_Multiplicator;
      m_Multiplicator = 1;
      m_BasicBlockSignature *= 3;
    }

    private void CalculateForSimplePropagation()
    {
      // Repeated propagations in one basic block set the multiplier to the same value instead of
      // compounding it, while each still adds its own term.
      m_Multiplicator = 76076 * m_BasicBlockSignature;
      m_PlainSignature += 19991 * m_BasicBlockSignature;
    }
  }
}
