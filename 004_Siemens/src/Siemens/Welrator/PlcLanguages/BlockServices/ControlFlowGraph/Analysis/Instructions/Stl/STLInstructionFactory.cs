/*
 * Hands out one shared STL instruction analyzer per analysis target. Each is built on its first
 * request from a target-specific instruction analyzer and a new STLOperandAnalyzer. Later calls
 * for the same target return that same instance.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl
{
  using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;

  internal static class STLInstructionFactory
  {
    /// <summary>
    /// These fields stay null until their property is first read. After that they hold the instance
    /// that every caller for that target receives.
    /// </summary>
    private static ISTLInstruction s_PlusStlInstruction;
    private static ISTLInstruction s_Classic300StlInstruction;
    private static ISTLInstruction s_Classic400StlInstruction;

    public static ISTLInstruction Create(AnalyzeTarget analyzeTarget)
    {
      switch (analyzeTarget)
      {
        case AnalyzeTarget.Plus:
          return PlusStlInstruction;
        case AnalyzeTarget.Classic300:
          return Classic300StlInstruction;
        case AnalyzeTarget.Classic400:
          return Classic400StlInstruction;
        default:
          // Any value outside the three handled targets, such as an integer cast to AnalyzeTarget,
          // throws with the parameter name and the raw integer value.
          throw new System.ComponentModel.InvalidEnumArgumentException("analyzeTarget", (int)analyzeTarget, typeof(AnalyzeTarget));
      }
    }

    private static ISTLInstruction PlusStlInstruction
    {
      get
      {
        if (s_PlusStlInstruction == null)
        {
          // The operand analyzer is the same type for every target. Only the instruction analyzer
          // differs: Plus, 300 or 400.
          s_PlusStlInstruction = new STLInstruction(new STLInstructionAnalyzerPlus(), new STLOperandAnalyzer());
        }
        return s_PlusStlInstruction;
      }
    }

    private static ISTLInstruction Classic300StlInstruction
    {
      get
      {
        if (s_Classic300StlInstruction == null)
        {
          s_Classic300StlInstruction = new STLInstruction(new STLInstructionAnalyzer300(), new STLOperandAnalyzer());
        }
        return s_Classic300StlInstruction;
      }
    }

    private static ISTLInstruction Classic400StlInstruction
    {
      get
      {
        if (s_Classic400StlInstruction == null)
        {
          s_Classic400StlInstruction = new STLInstruction(new STLInstructionAnalyzer400(), new STLOperandAnalyzer());
        }
        return s_Classic400StlInstruction;
      }
    }
  }
}
