using System;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

#pragma warning disable FU58

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{

    /// <summary>
    /// Checks and repairs that a UDT's stored block RID encodes the UDT's current number.
    /// </summary>
    internal class CheckRepairVersionDataBlockRid
    {
        public bool Check( IDeclaration declaration )
        {
            if( declaration == null )
            {
                throw new ArgumentNullException( nameof( declaration ) );
            }

            // Do not repair asserted or system runtime blocks.
            if( declaration.IsLibraryBlockOrIDB )
            {
                return true;
            }

            if( !( declaration.BlockLogicObject is IUserDataType udt ) )
            {
                // Not a UDT. We are only to check UDT's.
                return true;
            }

            IInterfaceVersionData versionData = declaration.RootPart.VersionData;
            var rid2 = new RId2( versionData.BlockRID );
            // The block number decoded from the stored RID must equal the UDT's number. Library
            // blocks, instance DBs and non-UDTs always pass.
            return udt.Number == rid2.BlockNumber;
        }

        /// <summary>
        /// Returns false only for a system library UDT without forceLibraryRepair. It throws for
        /// library/IDB declarations and for non-UDTs, which Check accepts as valid.
        /// </summary>
        public bool Repair( IDeclaration declaration, bool forceLibraryRepair )
        {
            if( declaration == null )
            {
                throw new ArgumentNullException( nameof( declaration ) );
            }

            // Do not repair asserted or system runtime blocks.
            if( declaration.IsLibraryBlockOrIDB )
            {
                throw new ArgumentException( "block from system library", nameof( declaration ) );
            }

            if( !( declaration.BlockLogicObject is IUserDataType udt ) )
            {
                // Not a UDT. We are only to check UDT's.
                throw new ArgumentException( "block is not an UserDataType", nameof( declaration ) );
            }

            DateTime currentDate = DateTimeExtensions.EnhancedUtcNow;
            VELVOTROInfo plcInfo = ( ( ITargetInfoProvider )udt ).PLC;

            // System library RIDs are recalculated from the block. Otherwise only a number-change
            // notification is raised, which marks the block dirty outside a transaction.
            if( plcInfo.Environment == TargetEnvironment.SystemLibrary )
            {
                // Special handling for blocks from library:
                // The library block can be exchanged by a new one with an increased rid.
                // For the existing consumers, these blocks shall continue to work.
                // F-Library blocks come with fixed rids. So even if it is a library block, repair it here.
                if( !forceLibraryRepair )
                {
                    return false;
                }

                var recalculatedRid = RIdCreationHelper.CreateRidFromBlock( declaration.BlockLogicObject, 0, false );
                IInterfaceVersionData versionData = declaration.RootPart.VersionData;
                versionData.BlockRID = ( uint )recalculatedRid;
            }
            else
            {
                // notify about being dirty because we change number directly not within a transaction
                ( declaration as IBLBlockInterfaceInternal ).NotifyNumberChanged();
            }

            // On plus PLCs the interface timestamp is updated and the make level reset to
            // CreateTypes, so the types are regenerated with the corrected RID.
            if( plcInfo.IsPlusPLC )
            {
                udt.TimeStamps.Set( TimestampType.INTERFACE_MODIFIED, currentDate );
                (declaration.RootPart.VersionData).InterfaceModified = currentDate;
                declaration.CoreObject.SetMakeLevel( MakeLevel.CreateTypes, true );
            }
            return true;
        }
    }
}
