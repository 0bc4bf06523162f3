/*
 * Decides whether an instance data block still matches the master block it was generated from.
 * HasSameInterfaceModified compares the interface-modified timestamps of both objects, and for
 * library blocks or IDBs it also compares their library references. IsIdbUpToDate builds on that
 * check. If the master compiled without errors and the IDB compile is consistent, it compares the
 * CRCs of their root parts. Otherwise it defers to the master declaration's own IConsistencyInfo.
 */
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    using System;
    using Internal;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.PLInterface;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Common._TypeDataImpl;

    internal static class ConsistencyInfoHelper
    {
        public static bool HasSameInterfaceModified(IStorageManager idbStorageManager, ICoreObject master)
        {
            // Without a live master or a stored block there is nothing to compare, so the IDB
            // counts as not matching.
            if (master == null || master.IsDeleted || idbStorageManager.Block == null)
            {
                return false;
            }

            var masterStampProvider = master.GetAttributeSet<ITimestampData>();
            var idbStampProvider = idbStorageManager.BlockTimestamps;
            // A missing timestamp set on either side is treated as a mismatch rather than as
            // equality.
            if (masterStampProvider == null || idbStampProvider == null)
            {
                return false;
            }

            DateTime masterInterfaceModified = masterStampProvider.InterfaceModified;
            DateTime idbInterfaceModified = idbStampProvider.InterfaceModified;
            var idbDeclaration = idbStorageManager.Declaration;

            // Timestamps that differ at online precision normally mean a mismatch. For the DB
            // family only an IDB stamp older than the master's fails. For example, IDB 10:05
            // against master 10:00 gives Compare > 0, and the check goes on.
            if (!InternalUtilities.CompareTimeStampsWithOnlinePrecision(idbInterfaceModified, masterInterfaceModified, idbDeclaration.IsPlusPLC))
            {
                if (idbDeclaration.BlockTypeFamily == BlockTypeFamily.DB)
                {
                    if (DateTime.Compare(idbInterfaceModified, masterInterfaceModified) < 0)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            if (idbDeclaration.IsLibraryBlockOrIDB)
            {
                var masterLibraryRef = PLCLibraryTypeResolver.CreateLibraryPartRef(master);

                // ResetLibRef runs before LibRef is read, and the reference read afterwards is
                // compared with != against the reference built from the master.
                idbStorageManager.Root.ResetLibRef();
                var idbLibraryRef = idbStorageManager.Root.LibRef;

                if (idbLibraryRef != masterLibraryRef)
                {
                    return false;
                }
            }

            return true;
        }

        public static bool IsIdbUpToDate(StorageManager idbStorageManager, ICoreObject master)
        {
            if (!HasSameInterfaceModified(idbStorageManager, master))
            {
                return false;
            }

            var master2Declaration = master.GetDeclaration();
            // A clean master with a consistently compiled IDB is judged by CRC equality of the
            // root parts alone.
            if (!master2Declaration.Has(InterfaceState.InErrors) && idbStorageManager.Declaration.IsConsistentCompile)
            {
                return idbStorageManager.Root.CRC == master2Declaration.RootPart.CRC;
            }

            // When the master is in errors, or the IDB compile is not consistent, the answer comes
            // from the master's consistency service.
            var consistencyInfo = master2Declaration.GetService<IConsistencyInfo>();
            return consistencyInfo.IsUpToDate;//the goal of this is only to compile the master if needed.
        }
    }
}
