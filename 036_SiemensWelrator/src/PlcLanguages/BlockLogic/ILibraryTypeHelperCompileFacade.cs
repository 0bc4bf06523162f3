using Siemens.Welrator.Lang.Platform.DOLInternal;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ExternalCompiler.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.DomainServices.UI.CompileService;
using Siemens.Automation.CommonServices.Library;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Compiles blocks before they are used as library types. The method returns true only when all
    /// the given blocks compile clean. The names of the blocks that failed come back through the
    /// out list, so callers should read that list when the result is false.
    /// </summary>
    public interface ILibraryTypeHelperCompileFacade
    {
        /// <summary>
        /// Compile the given blocks.
        /// </summary>
        /// <param name="coreObjects">The core objects.</param>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="compileViewLogic">The compile view logic.</param>
        /// <param name="compileOutputViewFeedbackContext">The compile output view feedback context.</param>
        /// <param name="namesOfNotCompileCleanObjects">The names of not compile clean blocks.</param>
        /// <returns><c>true</c> if the given blocks are compile clean, <c>false</c> otherwise.</returns>
        bool Compile(List<ICoreObject> coreObjects, ICommandProcessor commandProcessor, ICompileViewLogic compileViewLogic, IFeedbackContext compileOutputViewFeedbackContext, out IList<string> namesOfNotCompileCleanObjects);
    }
}
