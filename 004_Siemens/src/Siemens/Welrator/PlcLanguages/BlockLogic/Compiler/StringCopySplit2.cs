/*
 * Declares only TISHintCollectorOnTcs, a delegate that takes no arguments and returns nothing.
 */
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.Lang.OperatorInstructions.Core.Compiler.Workflow;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.CompilerValues.DOLExternal;
using Siemens.Welrator.Lang.CompilerValues.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Compiler;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Compiler.DOLInternal.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.MC7plus;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Processor.MemoryManager;
using Siemens.Welrator.Lang.MC7plus;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Invoking a null instance throws NullReferenceException, so callers check first or use
    /// ?.Invoke(); handlers combined with += run in the order they were added.
    /// </summary>
    internal delegate void TISHintCollectorOnTcs();
}
