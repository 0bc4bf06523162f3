using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile.Interface
{
    /// <summary>
    /// Implements Interface compile results
    /// </summary>
    public class InterfaceCompileResult : IInterfaceCompileResult
    {
        /// <summary>
        /// Constructor for InterfaceCompileResult
        /// </summary>
        /// <param name="interfaceCompileMessages">The messages from the block interface</param>
        public InterfaceCompileResult(IEnumerable<ICompileMessage> interfaceCompileMessages)
        {
            // The sequence is stored as given, without copying, so a lazy sequence is evaluated
            // each time it is read.
            this.InterfaceCompileMessages = interfaceCompileMessages;
        }


        /// <summary>
        /// Gets the interface compile messages.
        /// </summary>
        public IEnumerable<ICompileMessage> InterfaceCompileMessages { get; }
    }
}
