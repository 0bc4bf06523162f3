/*
 * Extends the base V15 change detection with the storage-specific fields. It takes the attribute
 * set the base comparison returns and compares the storage data of the old and new ident field by
 * field. Each field that differs is marked dirty in that same set. Both idents are cast to
 * IIdentPrivate, and their IdentData is cast to TempSimaticStorageData, so the method works only
 * when both idents carry that data. Callers use the shared Instance; the protected constructor
 * still allows subclasses.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    // Synchronizer for V15
    internal class WelratorStorageBlSynchronizer_V15 : StorageBlSynchronizer_V15
    {
        public static readonly WelratorStorageBlSynchronizer_V15 Instance = new WelratorStorageBlSynchronizer_V15();

        protected WelratorStorageBlSynchronizer_V15()
        {
        }

        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            // The base result is extended, not replaced, so attributes the base already flagged
            // stay dirty in the returned set.
            var changeList = base.DetermineIdentChanges(newIdent, oldIdent);


            // Both idents must carry TempWelratorStorageData, otherwise the cast throws
            // InvalidCastException.
            var newWelratorData = (TempSimaticStorageData) ((IIdentPrivate) newIdent).IdentData;
            var oldWelratorData = (TempSimaticStorageData) ((IIdentPrivate) oldIdent).IdentData;

            // Storage Data
            if (oldWelratorData.AbsOffset != newWelratorData.AbsOffset)
            {
                changeList.SetDirty(WelratorStorageAttributes.AbsOffset);
            }

            if (oldWelratorData.AccessedArea != newWelratorData.AccessedArea)
            {
                changeList.SetDirty(WelratorStorageAttributes.AccessedArea);
            }

            if (oldWelratorData.AccessModifier != newWelratorData.AccessModifier)
            {
                changeList.SetDirty(WelratorStorageAttributes.AccessModifier);
            }

            if (oldWelratorData.Accessibility != newWelratorData.Accessibility)
            {
                changeList.SetDirty(WelratorStorageAttributes.Accessibility);
            }


            var oldAccessObjects = oldWelratorData.AccessObjects;
            var newAccessObjects = newWelratorData.AccessObjects;

            // Access objects are compared with Equality.ArrayEquals rather than field by field;
            // only a false result marks AccessObjects dirty.
            if (!Equality.ArrayEquals(oldAccessObjects, newAccessObjects))
            {
                changeList.SetDirty(WelratorStorageAttributes.AccessObjects);
            }

            // Check the ID Paths.  The IdPath might be null, so two additional checks are required.
            if ((oldWelratorData.IdPath == null) ^ (newWelratorData.IdPath == null))
            {
                changeList.SetDirty(WelratorStorageAttributes.IdPath);
            }
            else if (oldWelratorData.IdPath != null && !Equality.ArrayEquals(oldWelratorData.IdPath, newWelratorData.IdPath))
            {
                changeList.SetDirty(WelratorStorageAttributes.IdPath);
            }

            if (oldWelratorData.IsReadOnly != newWelratorData.IsReadOnly)
            {
                changeList.SetDirty(WelratorStorageAttributes.IsReadOnly);
            }

            if (oldWelratorData.IsSymbolicOnly != newWelratorData.IsSymbolicOnly)
            {
                changeList.SetDirty(WelratorStorageAttributes.IsSymbolicOnly);
            }

            return changeList;
        }
    }
}
