/*
 * Computes which registers an FLD part reads and writes, and its NFL behavior, by delegating to
 * the two analyzers supplied at construction. For use and def, the instruction analyzer's result
 * for the part itself is combined with the operand analyzer's result for each connection whose
 * wire carries an operand. Connections without a wire, a reference or an operand add nothing. NFL
 * behavior and the string form come from the part alone.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld
{
  using System.Linq;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

  internal class FLDInstruction : IFLDInstruction
  {
    private readonly IFLDInstructionAnalyzer m_instructionAnalyzer;
    private readonly IFLDOperandAnalyzer m_operandAnalyzer;

    public FLDInstruction(IFLDInstructionAnalyzer fldInstructionAnalzyer, IFLDOperandAnalyzer fldOperandAnalyzer)
    {
      m_instructionAnalyzer = fldInstructionAnalzyer;
      m_operandAnalyzer = fldOperandAnalyzer;
    }

    public Mc7RegisterSet GetRegisterUse(IFLDPart fldPart)
    {
      Mc7RegisterSet useSet = Mc7RegisterSet.Empty;
      useSet = m_instructionAnalyzer.GetRegUse(fldPart);
      // Results are merged with bitwise OR, so a register reached through several connections
      // still appears once.
      foreach (IFLDPartConnection connection in fldPart.AccessHelper.GetConnections())
      {
        // Only the first reference on the wire is examined. The cast to IFLDBaseReference throws
        // InvalidCastException if that reference is of another type.
        if (connection.Wire != null && connection.Wire.AccessHelper.GetReferences().FirstOrDefault() != null && ((IFLDBaseReference)connection.Wire.AccessHelper.GetReferences().FirstOrDefault()).Operand != null)
        {
          useSet |= m_operandAnalyzer.GetRegUse(((IFLDBaseReference)connection.Wire.AccessHelper.GetReferences().FirstOrDefault()).Operand);
        }
      }
      return useSet;
    }

    public Mc7RegisterSet GetRegisterDef(IFLDPart fldPart)
    {
      Mc7RegisterSet defSet = Mc7RegisterSet.Empty;
      defSet = m_instructionAnalyzer.GetRegDef(fldPart);
      // Same traversal as GetRegisterUse, but it merges the def sets of the instruction and its
      // operands.
      foreach (IFLDPartConnection connection in fldPart.AccessHelper.GetConnections())
      {
        if (connection.Wire != null && connection.Wire.AccessHelper.GetReferences().FirstOrDefault() != null && ((IFLDBaseReference)connection.Wire.AccessHelper.GetReferences().FirstOrDefault()).Operand != null)
        {
          defSet |= m_operandAnalyzer.GetRegDef(((IFLDBaseReference)connection.Wire.AccessHelper.GetReferences().FirstOrDefault()).Operand);
        }
      }
      return defSet;
    }

    public NFLBehavior GetNFLBehavior(IFLDPart fldPart)
    {
      return m_instructionAnalyzer.GetNFLBehavior(fldPart);
    }

    /// <summary>
    /// This overload takes the part as an argument and is not an override of object.ToString; it
    /// returns the part's own ToString.
    /// </summary>
    public string ToString(IFLDPart fldPart)
    {
      return fldPart.ToString();
    }
  }
}
