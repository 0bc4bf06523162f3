/*
 * Immutable holder for one unsigned correction index, set once in the constructor. Any value, zero
 * included, is accepted without checks.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class GlobalContextCorrectionMemoryInDataBlockArray : IGlobalContextCorrectionMemoryInDataBlockArray
  {
    public GlobalContextCorrectionMemoryInDataBlockArray(uint correctionIndex)
    {
      CorrectionIndex = correctionIndex;
    }

    public uint CorrectionIndex { get; }
  }
}
