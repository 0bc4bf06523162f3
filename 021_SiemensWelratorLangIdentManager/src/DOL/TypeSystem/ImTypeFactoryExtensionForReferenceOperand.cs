/*
 * Gives any IIdent the type of a reference to it. The operand's own ImType is used, or Undef when
 * the ident is not an IOperandPrivate, together with its member when it is simatic storage. Both
 * go to the owning ident manager's CreateReferenceType.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem
{
    internal static class ImTypeFactoryExtensionForReferenceOperand
    {
        public static IImType GetImTypeForReferencedOperand(this IIdent targetIdent)
        {
            var targetPrivate = targetIdent as IOperandPrivate;
            var member = (targetPrivate as ISimaticStorage)?.GetMember();
            return ((IBaseIdentManagerPrivate)targetIdent.IdentManager).ImTypeFactory.CreateReferenceType(targetPrivate == null ? ImTypeFactory.CreateUndefType() : targetPrivate.ImType, member);
        }
    }
}
