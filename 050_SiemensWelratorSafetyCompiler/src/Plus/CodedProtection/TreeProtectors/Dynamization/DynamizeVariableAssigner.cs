using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Dynamization
{
  /// <summary>
  /// VariableAssigner removing dynamize attributes
  /// </summary>
  [SuppressMessage("ReSharper", "Coding.ImplementNoBaseClassMethods")]
  internal class DynamizeVariableAssigner : VariableAssignerBase<IDynamizeBlockDetectorData>
  {
    /// <summary> Initializes a new instance of the <see cref="DynamizeVariableAssigner"/> class. </summary>
    /// <param name="visitGenericsSection"> true to visit generics section. </param>
    public DynamizeVariableAssigner(bool visitGenericsSection)
      : base(visitGenericsSection)
    { }

    /// <summary> 
    /// Extracts the user variable state from the dynamize block detector. 
    /// </summary>
    /// <exception cref="ArgumentNullException">
    /// blockDetectorData is <c>null</c>.
    /// </exception>
    protected override IUserVariableState GetUserVariableState(IInstruction instruction, IDynamizeBlockDetectorData blockDetectorData)
    {
      // Only the detector data is checked; the instruction is not used here, so the same state
      // comes back for every instruction.
      if (blockDetectorData == null) throw new ArgumentNullException(nameof(blockDetectorData));
      return blockDetectorData.UserVariableState;
    }
  }
}
