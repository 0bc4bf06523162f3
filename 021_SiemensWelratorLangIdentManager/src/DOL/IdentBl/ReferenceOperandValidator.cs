/*
 * Decides whether an ident may be the target of a reference operand.
 * GetIdentStateForReferenceOperand reports InvalidUnknown unless the ident passes both an access
 * check and the type check CheckType; in that case the ident's own state is returned. The access
 * check accepts an interface access outside FC and OB blocks and outside an FB's temp section, a
 * global access, or an AufDB block. An interface or global access also needs an accessed area that
 * is neither the default nor PA. An AufDB block needs a block that allows symbolic access only.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal sealed class ReferenceOperandValidator
    {
        #region Public interface

        /// <summary>
        /// A null ident is reported as InvalidUnknown without further checks. An allowed ident
        /// still returns its own state, which may itself be invalid.
        /// </summary>
        public IdentStates GetIdentStateForReferenceOperand(IIdent ident) => ident == null || ReferenceToIdentIsNotAllowed(ident) ? IdentStates.InvalidUnknown : ident.IdentState;

        /// <summary>
        /// Checks, whether the type is allowed for the absolute address Operand.<br/>
        /// </summary>
        /// <param name="typ"> The type.</param>
        /// <returns>if the type is allowed</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="typ"/> is null.</exception>
        public bool CheckType(ISplSwType typ)
        {
            if (typ == null)
            {
                throw new System.ArgumentNullException(nameof(typ));
            }

            // Every case listed here is rejected, whether a block, function, pointer, timer,
            // counter or type still under definition; anything else falls through to the
            // array-element and block checks.
            switch (typ.TypeClass)
            {
                case TypeClass.VOID:
                case TypeClass.SPLFC:
                case TypeClass.SPLFB:
                case TypeClass.ITYP:
                case TypeClass.SPLFUNC:
                case TypeClass.SPLFUNCBLOCK:
                case TypeClass.UnderDefinition:
                    return false;
                case TypeClass.POINTER:
                case TypeClass.ANY:
                case TypeClass.VARIANT:
                case TypeClass.BLOCK_FB:
                case TypeClass.BLOCK_FC:
                case TypeClass.BLOCK_DB:
                case TypeClass.BLOCK_SDB:
                case TypeClass.TIMER:
                case TypeClass.COUNTER:
                    return false;
                default:
                    // Arrays whose elements are arrays or VOID are rejected. A block type passes
                    // only as a data block of class SPLDB or SPLDI, and every other type is
                    // allowed.
                    if (typ.IsArrayOf(TypeClass.Array))
                    {
                        return false;
                    }
                    else if (typ.IsArrayOf(TypeClass.VOID))
                    {
                        return false;
                    }
                    else if (typ is ISplBlockType splBlockType)
                    {
                        return splBlockType.BlockClass == BlockClass.SPLDB || splBlockType.BlockClass == BlockClass.SPLDI;
                    }

                    return true;
            }
        }

        #endregion Public interface

        #region Private methods

        /// <summary>
        /// IsValidIdent is evaluated first, so the type check runs only for an ident whose access
        /// was accepted.
        /// </summary>
        private bool ReferenceToIdentIsNotAllowed(IIdent ident) => !IsValidIdent(ident) || !CheckType(ident);

        /// <summary>
        /// Idents that are not IOperandPrivate fail the type check; for the others the software
        /// type of their ImType is tested.
        /// </summary>
        private bool CheckType(IIdent ident) => ident is IOperandPrivate operandPriv && CheckType(operandPriv.ImType.SplSwType);

        /// <summary>
        /// An ident is accepted when any of the three access checks passes. Each check returns
        /// false for idents of a different kind, so an ident of none of these kinds is rejected.
        /// </summary>
        private bool IsValidIdent(IIdent ident)
        {
            if (CheckValidInterfaceAccess(ident)
                || CheckValidAufDbBlock(ident)
                || CheckValidGlobalAccess(ident))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Outside a block context the result stays at the enum's default value, which then goes
        /// through the FC/OB and FB temp-section checks like any other block class.
        /// </summary>
        private BlockClass GetBlockType(IIdent ident)
        {
            BlockClass blockType = default(BlockClass);
            if (ident.IdentManager.ExternalContext.ContextObject_IsABlock)
            {
                blockType = ident.IdentManager.ExternalContext.ContextObject.GetBlockType();
            }

            return blockType;
        }

        private bool CheckValidGlobalAccess(IIdent ident)
        {
            if (!(ident is IGlobalAccess globalAccess))
            {
                return false;
            }

            return IsOptimizedMemory(globalAccess);
        }

        private bool CheckValidAufDbBlock(IIdent ident)
        {
            if (!(ident is IAufDBBlock aufDb))
            {
                return false;
            }

            return IsOptimizedMemory(aufDb);
        }

        private bool CheckValidInterfaceAccess(IIdent ident)
        {
            if (!(ident is IInterfaceAccess inAcc))
            {
                return false;
            }

            // Example: an access to the temp section inside an FB is rejected, as is any interface
            // access while the context is an FC or OB. Elsewhere the access still needs an area
            // other than the default and PA.
            BlockClass blockType = GetBlockType(inAcc);
            return CurrentlyNotInFcOrObBlock(blockType)
                 && AccessIsNotToTempSectionOfFbBlock(blockType, inAcc)
                 && IsOptimizedMemory(inAcc);
        }

        private bool CurrentlyNotInFcOrObBlock(BlockClass blockClass) => blockClass != BlockClass.SPLFC
                                                                      && blockClass != BlockClass.SPLOB;

        private bool AccessIsNotToTempSectionOfFbBlock(BlockClass blockClass,
                                                       IInterfaceAccess interfaceAccess) => !(blockClass == BlockClass.FB
                                                                                           && interfaceAccess.Section == Section.TempSection);

        private bool IsOptimizedMemory(ISimaticStorageExtended welratorStorage) => welratorStorage.AccessedArea != default(ParameterArea)
                                                                               && welratorStorage.AccessedArea != ParameterArea.PA;

        private bool IsOptimizedMemory(IAufDBBlock aufDb)
        {
            // An AufDB whose block yields no abstraction counts as not optimized, so the ident is
            // rejected.
            IExternalBlock blockAbstraction = BlockSubsystem.CreateBlockAbstraction_FromCoreObject_NullForNull(aufDb.GetBlock());
            if (blockAbstraction == null)
            {
                return false;
            }

            return blockAbstraction.SymblicAccessOnly;
        }

        #endregion Private methods
    }
}
