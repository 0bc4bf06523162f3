/*
 * Turns MOVE into its failsafe variant by inheriting all of Move's checks and code generation and
 * only setting FailsafeProtect to true at construction. It offers only the constructor without the
 * ENO-relevant flag, so a failsafe move always leaves automatic ENO generation on the dependency
 * untouched.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Interface;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.DOL.Runtime;
using Siemens.Welrator.Lang.DOLExternal;
using Siemens.Welrator.Lang.ErrorHandling;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InternalInterfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.ComparisonTable;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Block.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Move_F : Move
    {
        internal Move_F(BaseInstructionDependency dependency) : base(dependency)
        {
            // Set failsafe instructions protection flag
            FailsafeProtect = true;
        }
    }
}
