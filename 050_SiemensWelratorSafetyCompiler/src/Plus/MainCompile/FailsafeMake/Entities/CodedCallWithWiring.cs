/*
 * A coded call whose CallWiring returns the wrapped call instruction itself, so users of this
 * variant can read the wiring directly.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class CodedCallWithWiring : CodedCallBase
  {
    #region Construction and destruction

    public CodedCallWithWiring(IGenericInstruction callInstructionAsWiring)
      : base(callInstructionAsWiring)
    {
    }

    #endregion // Construction and destruction

    #region Public properties

    /// <summary>
    /// The same instance that was passed to the constructor.
    /// </summary>
    public override IGenericInstruction CallWiring => CallInstructionAsWiring;

    #endregion // Public properties
  }
}
