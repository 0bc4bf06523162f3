/*
 * Points an ident at a new target core object, choosing the relink call by the ident's concrete
 * kind.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

    internal static class TypeLibraryHelper
    {
        /// <summary>
        /// Tests the kinds in the order type operand, instruction, global constant, simple access,
        /// so an ident matching several kinds is handled by the first match. For null or any other
        /// kind it returns false and changes nothing.
        /// </summary>
        internal static bool TryRelinkIdentFromSourceToTarget(IIdent ident, ICoreObject targetCoreObject)
        {
            if (ident is TypeOperand)
            {
                var typeOperand = (TypeOperand)ident;
                typeOperand.LinkIdentToBlock(targetCoreObject);
                return true;
            }

            if (ident is Instruction)
            {
                var insInstruction = (Instruction)ident;
                insInstruction.SetLinkToProxy(targetCoreObject, false);
                return true;
            }

            if (ident is GlobalConstant)
            {
                var globalConstant = (GlobalConstant)ident;
                globalConstant.SetTagRef(targetCoreObject, false);
                return true;
            }

            if (ident is SimpleAccess)
            {
                var variable = (SimpleAccess)ident;
                variable.TagRef = targetCoreObject;
                return true;
            }

            return false;
        }
    }
}
