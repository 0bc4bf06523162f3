using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
    /// <summary>
    /// Interface to protect a coded block's interface.
    /// </summary>
    internal interface IBlockInterfaceVariableCreator
    {
        /// <summary>
        /// Protects the interface of a coded block.
        /// </summary>
        /// <param name="fCodedBlock">The code block to protect.</param>
        /// <param name="interfaceEditSession">
        /// The edit session of the associated compile interface. Backing store is not updated.
        /// </param>
        void ProtectInterface(IFCodedBlock fCodedBlock, ICompileInterfaceEditSession interfaceEditSession);

        /// <summary>
        /// Assigns a plain value to a coded variable via values in GCTX.
        /// </summary>
        /// <param name="plainValue">
        /// The value to assign. The value to assign must not be larger than the plain value type.
        /// </param>
        /// <param name="codedDataMember">The data member receiving the plain value.</param>
        void InitializePreCodedVariable(long plainValue, ICompileInterfaceMember codedDataMember);
    }
}
