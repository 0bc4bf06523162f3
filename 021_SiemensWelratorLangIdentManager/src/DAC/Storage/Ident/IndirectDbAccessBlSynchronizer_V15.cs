/*
 * Extends the base ident change check for indirect DB accesses. On top of whatever the base
 * reports, it marks RawStorage dirty when the interface access ident behind the access has
 * changed. Both idents are cast to IIndirectDBAccess, so each must implement it.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{

    class IndirectDbAccessBlSynchronizer_V15 : WelratorStorageBlSynchronizer_V15
    {
        // force factory to use Instance property
        protected IndirectDbAccessBlSynchronizer_V15() { }

        /// <summary>
        /// Contract: The new ident is a part of an open PLElement project.
        /// </summary>
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            var result = base.DetermineIdentChanges(newIdent, oldIdent);
            var newIndirectDbAccess = (IIndirectDBAccess)newIdent;
            var oldIndirectDbAccess = (IIndirectDBAccess)oldIdent;
            var newInterfaceAccessIdent = newIndirectDbAccess.GetInterfaceAccessIdent();
            var oldInterfaceAccessIdent = oldIndirectDbAccess.GetInterfaceAccessIdent();
            // True when either interface access ident is null, including when both are. Only when
            // both exist are their RefIds compared: 5 against 5 leaves RawStorage clean, 5 against
            // 7 marks it dirty.
            if (newInterfaceAccessIdent == null ^ oldInterfaceAccessIdent == null || newInterfaceAccessIdent == null)
            {
                result.SetDirty(IndirectDbAttributes.RawStorage);
            }
            else
            {
                if (newInterfaceAccessIdent.RefId != oldInterfaceAccessIdent.RefId)
                {
                    result.SetDirty(IndirectDbAttributes.RawStorage);
                }
            }

            return result;
        }
        #region Factory

        /// <summary>
        /// Single shared instance; the protected constructor keeps other code from creating more.
        /// </summary>
        public static readonly IndirectDbAccessBlSynchronizer_V15 Instance = new IndirectDbAccessBlSynchronizer_V15();

        #endregion
    }
}
