using System;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
    /// <summary>
    /// Checks and repairs the <see cref="VersionData.BlockRID"/> of the root part.
    /// </summary>
    internal class CheckRepairVersionDataBlockRid
    {
        /// <summary>
        /// Checks if the BlockRID in root part is equal to the RID from the corresponding UDT.
        /// </summary>
        /// <param name="declaration">Declaration belonging to the UDT to check.</param>
        /// <returns>True if the BlockRID is equal to the RID of the UDT declaration.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="declaration"/> is <see langword="null"/>.</exception>
        public bool Check(IDeclaration declaration)
        {
            // Library blocks, IDBs and blocks that are not user data types always count as
            // consistent.
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }
            if (declaration.IsLibraryBlockOrIDB)
            {
                return true;
            }
            var blockLevelType = declaration.BlockLogicObject as IUserDataType;
            if (blockLevelType == null)
            {
                return true;
            }
            var versionData = declaration.RootPart.VersionData;
            var blockRId = new RId2(versionData.BlockRID);

            // Only the block number inside the RID is compared. Other RID fields are ignored.
            var consistent = blockLevelType.Number == blockRId.BlockNumber;
            return consistent;
        }


        /// <summary>
        /// Repairs the <see cref="VersionData.BlockRID"/> of the root part.
        /// </summary>
        /// <param name="declaration">Declaration belonging to the UDT to check.</param>
        /// <param name="forceLibraryRepair">Shall be set to <code>true</code> if a library is to be repaired (all library types are always inconsistent)</param>
        /// <returns><code>true</code> if the repair was carried out; <code>false</code> when no repair was carried out (because the repair was rejected by the underlying library).</returns>
        public bool Repair(IDeclaration declaration, bool forceLibraryRepair)
        {
            // Unlike Check, unsupported blocks throw here, so callers must run Check first or
            // filter the same cases out.
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }
            if (declaration.IsLibraryBlockOrIDB)
            {
                throw new ArgumentException("block from system library", nameof(declaration));
            }
            var blockLevelType = declaration.BlockLogicObject as IUserDataType;
            if (blockLevelType == null)
            {
                throw new ArgumentException("block is not an UserDataType", nameof(declaration));
            }
            // Taken once so the RID timestamp and the interface-modified timestamp get the same
            // value.
            var refUpdateTimestamp = DateTimeExtensions.EnhancedUtcNow;
            var pLC = blockLevelType.PLC;

            if (pLC.Environment == TargetEnvironment.Library)
            {
                //system library (not user library)  do not repair blockRids though they may be inconsistent.
                //Reason->backward compatibility
                if (!forceLibraryRepair)
                {
                    return false;
                }
                // In a library the RID is rebuilt straight from the block. Elsewhere the interface
                // is told the number changed and derives the RID itself.
                var newRId = RIdCreationHelper.CreateRidFromBlock(declaration.BlockLogicObject, 0);
                var versionData = declaration.RootPart.VersionData;
                versionData.BlockRID = (uint)newRId;
            }
            else
            {
                ((IBLBlockInterfaceInternal)declaration).NotifyNumberChanged();
            }

            // Only these PLCs carry the RID timestamp and make level, and they need both updated
            // to trigger rebuilding dependents.
            if (pLC.IsPlusPLC)
            {
                blockLevelType.TimeStamps.Set(TimestampType.BlockRidVal, refUpdateTimestamp);

                // set interface modified (stays by now)
                declaration.RootPart.VersionData.InterfaceModified = refUpdateTimestamp;
                // core concern
                MakeUtilities.SetMakeLevel(declaration.CoreObject, MakeLevel.Api, true);
            }
            return true;
        }
    }
}
