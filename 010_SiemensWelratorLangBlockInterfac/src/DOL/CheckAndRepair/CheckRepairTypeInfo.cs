/*
 * Verifies that the type information compiled into a block's loadable binary still matches the
 * runtime IDs (RIDs) of the structured types used by its interface. It also offers a repair that
 * marks the interface as modified. Check stores its arguments in private properties and returns
 * early through CanCheck when no compiled type info can exist. Otherwise it loads the type info
 * container from the binary, builds a map from "parentRid:localId" to the nested type's RID in
 * CheckLocalIDs, and compares that map with the live types in CheckRuntimeIDs. All helpers report
 * through the shared TypeInfoValid flag, which any failure clears and Check returns at the end.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile.OMSp;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency.Facade;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

#pragma warning disable FU58

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{

    /// <summary>
    /// Per-call state lives in instance properties that each Check call overwrites, so an instance
    /// carries no result from one call into the next.
    /// </summary>
    internal class CheckRepairTypeInfo
    {
        /// <summary>
        /// Returns true when CanCheck rules the check out or nothing mismatches. Returns false if
        /// the binary cannot be parsed, a local ID repeats within the stored type infos, or any RID
        /// differs. Logger may be null because every log call uses ?., but a null declaration
        /// throws.
        /// </summary>
        public bool Check( IDeclaration declaration, Logger logger, IMakeInformation makeInformation )
        {
            // These properties must be set before CanCheck and the helpers run, because those read
            // Declaration, Logger and MakeInformation from here rather than from parameters.
            Declaration = declaration ?? throw new ArgumentNullException( "declaration" );
            Logger = logger;
            MakeInformation = makeInformation;
            // Reset on each call so an earlier failure does not carry over; only the helpers set
            // it to false.
            TypeInfoValid = true;

            if( !CanCheck() )
            {
                return true;
            }


            // GetStoredTypeInfos returns null when there is no struct data or parsing failed; a
            // using over null disposes nothing, and otherwise the container is disposed after both
            // steps have read it.
            using( TypeInfoContainer typeInfoContainer = GetStoredTypeInfos() )
            {
                // typeInfoContainer could be null but code has to flow not to forget the logging of TypeInfoValid
                if( typeInfoContainer != null )
                {
                    var typeInfoRIds = CheckLocalIDs( typeInfoContainer );

                    // A null map means duplicate local IDs were found, so the RID comparison is
                    // skipped entirely.
                    if( typeInfoRIds != null )
                    {
                        CheckRuntimeIDs( typeInfoRIds );
                    }
                }
                return TypeInfoValid;
            }
        }

        /// <summary>
        /// Checks nothing itself. It stamps the interface as modified and sets the block's change
        /// state to Changed, so a following Check skips the block, because CanCheck demands the
        /// Valid state.
        /// </summary>
        public  void Repair( IDeclaration declaration )
        {
            if( declaration == null )
            {
                throw new ArgumentNullException( nameof( declaration ) );
            }

            ( ( IDeclarationBuilder )declaration ).UpdateTimeStamps( Timestamps.InterfaceModified );
            IXmlPartRoot rootPart = declaration.RootPart;
            // Only for a constant root part is the OMSp type timestamp copied from the block
            // timestamps into the root part's version data.
            if( rootPart.PartCoreObject.GetCoreAttributes().IsConstant )
            {
                rootPart.VersionData.OMSpTypeModified = declaration.BlockTimestamps.OMSpTypeModified;
            }
            declaration.BlockLogicObject.CurrentChangeState = ChangeState.Changed;
        }

        private IDeclaration Declaration
        {
            get;
            set;
        }

        private IMakeInformation MakeInformation
        {
            get;
            set;
        }

        private Logger Logger
        {
            get;
            set;
        }

        private bool TypeInfoValid
        {
            get;
            set;
        }

        /// <summary>
        /// Walks every member of the view, nested ones included, and for each external or
        /// plain-struct type looks up the key built from its parent's RID and its own local ID;
        /// members without an entry are ignored. Example: parent RID 17 and local ID 4 give key
        /// "17:4". If the map holds 250 for it while the member's type now reports 251, the flag is
        /// cleared and the mismatch logged.
        /// </summary>
        private void CheckRuntimeIDs( IDictionary<string, uint> typeInfoRIds )
        {
            // this view is the base for the .Recursive extension methods in the next step
            IMemberStructuralView view = Declaration.CreateStructuralView( ViewElements.RuntimeIdentifier );

            // check RIDs of all udts, esp. nested udts and udts within a library
            foreach( IMember memberBase in view.RecursiveAll() )
            {
                ITypeDataPrivate typeData = ( ITypeDataPrivate )( ( IMemberBase )memberBase ).TypeData;
                if( ( typeData as ITypeData ).IsExternalType || ( typeData as ITypeData ).IsPlainStruct() )
                {
                    // if memberBase is a view root (Parent is a view) then take the rid from the container
                    uint ridOfParentType = GetRuntimeId( memberBase.Parent );
                    uint lidOfMemeber = memberBase.LocalId;
                    string key = ridOfParentType + ":" + lidOfMemeber;
                    uint ridFromContainer;
                    if( typeInfoRIds.TryGetValue( key, out ridFromContainer ) )
                    {
                        // Only non-library external types are refreshed before their RID is read;
                        // library types and plain structs are compared as they stand.
                        if( !( typeData as ITypeData ).IsLibraryType && ( typeData as ITypeData ).IsExternalType )
                        {
                            // update rid
                            typeData.UpdateBlock( null, null );
                        }

                        uint currentRid = ( uint )typeData.GetElementTypeCurrentRId();

                        if( currentRid != ridFromContainer )
                        {
                            TypeInfoValid = false;
                            Logger?.LogWrongRidInTypeInfo( memberBase, ridOfParentType, ridFromContainer, currentRid );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the RID under which a member's entries are keyed: the parent type's current RID,
        /// or the block's own RID when the parent is the structural view itself, that is, for a
        /// top-level member.
        /// </summary>
        private uint GetRuntimeId( IMemberContainer member )
        {
            IMemberView memberView = member as IMemberView;
            if( memberView == null )
            {
                ITypeDataPrivate typeData = ( ITypeDataPrivate )member.TypeData;
                return ( uint )typeData.GetElementTypeCurrentRId();
            }
            else  // parent is the view
            {
                return ConfiguredTypes.BlockRid( Declaration ).RID;
            }
        }

        /// <summary>
        /// Builds the lookup used by CheckRuntimeIDs. For each structure reference member of each
        /// stored type info, key "rid:lid" maps to the RID of its nested type info. Example: type
        /// info RID 17 with members of LID 1 and 4 yields "17:1" and "17:4". A repeated key is
        /// logged and keeps its first value, and the loop continues so every repeat is reported.
        /// Any repeat makes the result null and clears TypeInfoValid.
        /// </summary>
        private PEDictionary<string, uint> CheckLocalIDs( TypeInfoContainer container )
        {
            bool localIdError = false;
            var typeInfoRIds = new PEDictionary<string, uint>();

            var typeInfoList = container.GetTypeInfoList();
            foreach( var typeInfo in typeInfoList )
            {
                // A user DB entry while the block itself is a DB describes the block, not a nested
                // type, and is left out of the map.
                if( IsTypeInfoOfDbOfType( typeInfo ) )
                {
                    continue;
                }
                uint rid = typeInfo.RID.RID;
                foreach( var member in typeInfo.GetMembers<Siemens.Welrator.Lang.BlockInterface.IStructureRefBase>() )
                {
                    uint lid = member.Lid;
                    uint ridOfNestedTypeInfo = member.RidOfNestedTypeInfo;
                    string key = rid + ":" + lid;
                    if( typeInfoRIds.ContainsKey( key ) )
                    {
                        Logger?.LogDuplicateLidInTypeInfo( rid, lid );
                        localIdError = true;
                    }
                    else
                    {
                        typeInfoRIds.Add( key, ridOfNestedTypeInfo );
                    }
                }
            }
            if( !localIdError )
            {
                return typeInfoRIds;
            }
            TypeInfoValid = false;
            return null;
        }

        private bool IsTypeInfoOfDbOfType( Automation.OMSPlus.Managed.TypeInfo typeInfo )
        {
            return Declaration.BlockType == BlockClass.DB && typeInfo.StuctureType == Automation.OMSPlus.Managed.TypeInfoStructureType.UserDB;
        }

        /// <summary>
        /// Returns null without touching the flag when the binary is not a plus loadable binary or
        /// yields no struct data. Only an OMSPException while parsing is logged and clears
        /// TypeInfoValid.
        /// </summary>
        private TypeInfoContainer GetStoredTypeInfos()
        {
            List<byte[]> omspData = ( Declaration.BlockLogicObject.LoadableBinary as IPlusLoadableBinary )?.GetOmspStructData();
            if( omspData == null )
            {
                return null;
            }
            try
            {
                return TypeInfoContainer.Create( omspData );
            }
            catch( OMSPException )
            {
                Logger?.LogCannotLoadTypeInfoBinaries();
                TypeInfoValid = false;
            }
            return null;
        }

        // For plain plc blocks, parameter and data blocks without typed parameters, TypeInfo is never compiled
        // so there is nothing to check and the check has to be skipped.
        // Instance DBs do not have TypeInfo at all
        private bool CanCheck()
        {
            if( Declaration.IsInstanceDB || Declaration.IsClassicPLC )
            {
                return false;
            }
            IIECPLObject block = Declaration.BlockLogicObject;
            if( block.Kind != BlockKind.NORMAL )
            {
                return false;
            }
            if( block.CurrentChangeState != ChangeState.Valid )
            {
                return false;
            }
            // A block whose interface still needs compiling has no current type info to compare
            // against.
            if( ( Declaration as IBLBlockInterfaceInternal ).NeedCompile( true, false ) )
            {
                return false;
            }
            // When make information knows the compile state, it decides: skip if a compile is
            // pending, otherwise check. Without make information, or without an answer from it,
            // the check runs.
            if( MakeInformation != null && MakeInformation.TryGetNeedsToBeCompiled( Declaration.CoreObject, out bool needToCompile ) )
            {
                return !needToCompile;
            }
            return true;
        }
    }
}
