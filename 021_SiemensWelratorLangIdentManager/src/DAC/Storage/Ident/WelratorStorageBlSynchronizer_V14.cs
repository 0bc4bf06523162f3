/*
 * Compares the storage data of a new and an old ident and marks which storage attributes differ,
 * adding to the flags from its base synchronizer. It reaches the data through
 * IIdentPrivate.IdentData. It then checks the offset, accessed area, access modifier,
 * accessibility, access objects, id path, read-only state and symbolic-only state, and each check
 * sets its own flag. The two array fields go through Equality.ArrayEquals instead of !=.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Synchronize.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class WelratorStorageBlSynchronizer_V14 : StorageBlSynchronizer_V14
    {
        #region Construction

        /// <summary>
        ///     Constructor.
        /// </summary>
        protected WelratorStorageBlSynchronizer_V14()
        {
        }

        #endregion Construction

        #region IIdentDaSynchronizer Members

        /// <copydoc
        /// cref="Synchronize.Solution.Interfaces.IIdentBlSynchronizer.DetermineIdentChanges(IIdent,IIdent)" />
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes result = base.DetermineIdentChanges(newIdent, oldIdent);

            // Both idents must expose TempWelratorStorageData, or the casts throw
            // InvalidCastException.
            var newData = (TempSimaticStorageData)((IIdentPrivate)newIdent).IdentData;
            // IdentData is reached through IIdentPrivate, so both idents must also implement that
            // interface or the cast throws.
            var oldData = (TempSimaticStorageData)((IIdentPrivate)oldIdent).IdentData;

            // The checks are independent, so their order does not change the returned flags.
            if (oldData.AbsOffset != newData.AbsOffset)
            {
                result.SetDirty(WelratorStorageAttributes.AbsOffset);
            }

            if (oldData.AccessedArea != newData.AccessedArea)
            {
                result.SetDirty(WelratorStorageAttributes.AccessedArea);
            }

            if (oldData.AccessModifier != newData.AccessModifier)
            {
                result.SetDirty(WelratorStorageAttributes.AccessModifier);
            }

            if (oldData.Accessibility != newData.Accessibility)
            {
                result.SetDirty(WelratorStorageAttributes.Accessibility);
            }

            // != on arrays would compare references only, so the arrays go through
            // Equality.ArrayEquals instead.
            if (!Equality.ArrayEquals(oldData.AccessObjects, newData.AccessObjects))
            {
                result.SetDirty(WelratorStorageAttributes.AccessObjects);
            }

            // If exactly one side is null the flag is set, e.g. old null and new non-null. Two
            // nulls count as equal. Two non-null arrays fall through to the comparison below, so
            // ArrayEquals never sees a null IdPath.
            if (oldData.IdPath == null ^ newData.IdPath == null)
            {
                result.SetDirty(WelratorStorageAttributes.IdPath);
            }
            else if (oldData.IdPath != null && !Equality.ArrayEquals(oldData.IdPath, newData.IdPath))
            {
                result.SetDirty(WelratorStorageAttributes.IdPath);
            }

            if (oldData.IsReadOnly != newData.IsReadOnly)
            {
                result.SetDirty(WelratorStorageAttributes.IsReadOnly);
            }

            if (oldData.IsSymbolicOnly != newData.IsSymbolicOnly)
            {
                result.SetDirty(WelratorStorageAttributes.IsSymbolicOnly);
            }

            // The returned set still holds every flag the base raised.
            return result;
        }

        #endregion IIdentDaSynchronizer Members
    }
}
