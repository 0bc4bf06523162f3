using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.Compiler.DOLInternal
{
    /// <summary>
    /// Provides access to activation and disposal of compile units of a code block.
    /// Activating all compile units before starting with compilation
    /// prevents that suspend compilation is called on multiple times
    /// for each compilation unit.
    /// </summary>
    public interface ICompileUnitActivator
    {
        /// <summary>
        /// Activates all compile units of the given code block.
        /// Suspend compilation is called on the first execution of this method
        /// for a block and resume compilation is called, when the returned
        /// disposable is disposed.
        /// </summary>
        /// <param name="codeBlock">The code block for which the compile units should be activated.</param>
        /// <returns>A disposable that must be disposed, when compilation of the compile units is completed
        /// to early release memory.</returns>
        IDisposable ActivateCompileUnits(ICodeBlock codeBlock);
    }
}
