using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
    /// <summary>
    /// Interface to create the protection interface variables for a code block.
    /// </summary>
    internal interface IInterfaceVariableCreator
    {
        /// <summary>
        /// Creates the protection interface variables in the interface of a code block.
        /// </summary>
        /// <param name="codeBlock">The code block to protect.</param>
        /// <param name="interfaceEditSession">
        /// The edit session of the associated compile interface. Backing store is not updated.
        /// </param>
        void CreateInterfaceParameters(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession);
    }
}
