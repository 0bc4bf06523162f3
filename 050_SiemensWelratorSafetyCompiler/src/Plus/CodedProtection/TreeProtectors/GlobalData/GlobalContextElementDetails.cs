/*
 * Stores a position, a macro instruction, a protection parameter and an optional instance
 * protection parameter. The two parameters are handed out through generic accessors that cast the
 * stored IBSignatureParameter to the requested T, so T must be a type that object actually is.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class GlobalContextElementDetails : IGlobalContextElementDetails
  {
    private readonly IBSignatureParameter m_BSignatureParameter;
    /// <summary>
    /// This may be null, meaning the element has no instance protection parameter.
    /// </summary>
    private readonly IBSignatureParameter m_PssobleInstanceBSignatureParameter;

    public GlobalContextElementDetails(IInstructionParameter position, IMacroInstruction macro,
      IBSignatureParameter mBSignatureParameter, IBSignatureParameter pssobleInstanceBSignatureParameter)
    {
      m_BSignatureParameter = mBSignatureParameter;
      m_PssobleInstanceBSignatureParameter = pssobleInstanceBSignatureParameter;
      Position = position;
      Macro = macro;
    }

    public T GetProtectionParameter<T>() where T : IInstructionParameter
    {
      return (T) m_BSignatureParameter;
    }

    /// <summary>
    /// Success depends only on whether the stored instance parameter is null. Passing null to the
    /// constructor makes this return false.
    /// </summary>
    public bool TryGetInstanceProtectionParameter<T>(out T instanceProtectionParameter) where T : IInstructionParameter
    {
      instanceProtectionParameter = (T) m_PssobleInstanceBSignatureParameter;
      return instanceProtectionParameter != null;
    }

    public IInstructionParameter Position { get; }
    public IMacroInstruction Macro { get; }
  }
}
