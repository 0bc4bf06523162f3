using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    using BlockInterface.DOL.Services.MemoryLayoutSignature;
    using BlockHandling.DOLExternal;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.BlockLogic.Properties;
    using PlcLanguages.Online.Download;
    using PlcLanguages.Online.Download.Data;
    using PlcLanguages.Online.Download.Data.Factories;
    using PlcLanguages.Online.RidService;
    using PlcLanguages.Utilities.Toolbox;
    using PlcLanguages.PLInterface;
    using PLInternal.BlockInterface;
    using Automation.ObjectFrame;
    using Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Model.Structures;
    using PlcLanguages.Online;
    using Platform.DOLExternal.Extensions;
    using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
    using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;

    /// <summary>
    /// Provides a class to check the datablock before download
    /// </summary>
    internal class DatablockChecker : Download.IDatablockChecker
    {
        /// <summary>
        /// Data block type of an instance data block for global retain.
        /// </summary>
        private const int GlobalRetainIdbDatablockType = 259;

        /// <summary>
        /// Data block type of a standard instance data block.
        /// </summary>
        private const int StandardIdbDatablockType = 257;

        /// <summary>
        /// Checks, whether the structure changed for a data block.
        /// </summary>
        /// <param name="loadContext">
        /// The current load context.
        /// </param>
        /// <param name="offlineBlock">
        /// The offline data block.
        /// </param>
        /// <param name="onlineBlock">
        /// The online data block.
        /// </param>
        /// <returns>
        /// <c>true</c> if it changed, <c>false</c> if it is the same.
        /// </returns>
        bool Download.IDatablockChecker.HasDBStructureModifiedTimeChanged(IPlusLoadContext loadContext, ICoreObject offlineBlock, Object onlineBlock)
        {
            if (loadContext == null)
            {
                throw new System.ArgumentNullException("loadContext");
            }

            if (offlineBlock == null)
            {
                throw new System.ArgumentNullException("offlineBlock");
            }

            if (onlineBlock == null)
            {
                throw new System.ArgumentNullException("onlineBlock");
            }

            // Only data blocks are compared; any other block, or one without general source data,
            // counts as unchanged.
            var offlineGeneralDataBlock = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (offlineGeneralDataBlock == null
                || offlineGeneralDataBlock.BlockType != BlockType.DATA_BLOCK)
            {
                return false;
            }

            var timestampData = offlineBlock.GetAttributeSet(typeof(ITimestampData)) as ITimestampData;

            // The converted PLC time zero is the "not set" marker; each fallback below runs only
            // while the online value still equals it.
            var structureModifiedOnline = DateTimeExtensions.ConvertPLCToESTime(0);

            var onlineAttributeValue = new Value();
            // The read is tried first so that a block without this attribute leaves the marker in
            // place instead of failing inside GetAttributeValue.
            if (onlineBlock.GetVariable(new Aid(7733u), onlineAttributeValue).Succeeded)
            {
                structureModifiedOnline = DateTimeExtensions.ConvertPLCToESTime((ulong)((Timestamp)OmsPlusBlockUtilities2.GetAttributeValue(onlineBlock, 7733u)).Int64Value);
            }

            // fallback if structure modified is not set (maybe w/ via iec symbols)
            if (structureModifiedOnline == DateTimeExtensions.ConvertPLCToESTime(0))
            {
                structureModifiedOnline = OmsPlusBlockUtilities.GetDBConfiguredTypeStructureModified(onlineBlock);
            }

            // third fallback if structure modified is not set  (because not supported on onlineside)
            if (structureModifiedOnline == DateTimeExtensions.ConvertPLCToESTime(0))
            {
                // Last fallback reads the value remotely by the offline block's RID; if the read
                // or the conversion fails, the structure is treated as changed.
                var bytes = new Value();
                int timeStampLength = -1;
                if (loadContext.LoadConnection.ClientSession.GetVariableSubrangeRemote(new Rid((uint)loadContext.RidService.GetBlockRid(offlineBlock)), new uint[] { 2548, 6 }, ref bytes, ref timeStampLength).Failed)
                {
                    // The Value is disposed on every exit path because there is no using block
                    // here.
                    bytes.Dispose();
                    return true;
                }

                ulong timestamp = 0;
                if (bytes.GetValue(ref timestamp).Failed)
                {
                    bytes.Dispose();
                    return true;
                }

                bytes.Dispose();

                structureModifiedOnline = DateTimeExtensions.ConvertPLCToESTime(timestamp);
            }

            // Any difference between offline and online time, including an online value still at
            // the zero marker, counts as a change.
            return (timestampData.StructureModified.CompareTo(structureModifiedOnline) != 0);
        }

        /// <summary>
        /// Determines whether the data block has an incompatible structure
        /// between offline and online
        /// </summary>
        /// <param name="loadContext">
        /// The current load context.
        /// </param>
        /// <param name="offlineBlock">
        /// The offline block.
        /// </param>
        /// <param name="onlineBlock">
        /// The online block.
        /// </param>
        /// <returns>
        ///   <c>true</c> if block has an incompatible structure; otherwise, <c>false</c>.
        /// </returns>
        bool Download.IDatablockChecker.HasDBIncompatibleStructure(IPlusLoadContext loadContext, ICoreObject offlineBlock, Object onlineBlock)
        {
            if (loadContext == null || offlineBlock == null || onlineBlock == null)
            {
                throw new System.ArgumentException("loadContext,offlineBlock,onlineBlock");
            }

            var offlineGeneralDataBlock = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (offlineGeneralDataBlock == null
                || offlineGeneralDataBlock.BlockType != BlockType.DATA_BLOCK)
            {
                return false;
            }

            // Controllers below AOM version 3 are compared only by structure-modified timestamps.
            if (loadContext.LoadContextData.OnlineModel.AomVersion < 3)
            {
                return ((Download.IDatablockChecker)this).HasDBStructureModifiedTimeChanged(loadContext, offlineBlock, onlineBlock);
            }

            // Without a configured-types comparer the block is always reported incompatible.
            if (loadContext.LoadContextData.ConfiguredTypesComparer == null)
            {
                //// for not implemented plcs in Serie
                return true;
            }

            // For an instance DB the substitute stands in for the block in the type comparison;
            // otherwise the block itself is used.
            var offlineBlockSubstitute = ((IGlobalRidService)loadContext.RidService).GetDbSubstituteObject(offlineBlock);

            // if db is intancedb of fb substitute is not null
            if (offlineBlockSubstitute == null)
            {
                offlineBlockSubstitute = offlineBlock;
            }

            //// if the structure signatures offline and online are identical then skip further checks
            if (IsStructureSignatureIdentical(offlineBlock, onlineBlock))
            {
                return false;
            }

            // The offline type is compared with the configured types held by the online model;
            // unequal types mean incompatible.
            bool areTypesEqual = loadContext.LoadContextData.ConfiguredTypesComparer.Compare(offlineBlockSubstitute, loadContext.LoadContextData.OnlineModel.ConfiguredTypes.ObjectGuarded, loadContext.LoadContextData.OnlineModel.GetTypeInfoWithMembers);

            return !areTypesEqual;
        }

        /// <summary>
        /// Determines whether the structure signatures of the data blocks and the DB interface OFFLINE and ONLINE are identical.
        /// If this is true, you don't have to evaluate if the structure signature has changed.
        /// </summary>
        /// <param name="offlineBlock">The offline block.</param>
        /// <param name="onlineBlock">The online block.</param>
        /// <returns>
        /// <c>true</c> if block has an identical structure signature; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsStructureSignatureIdentical(ICoreObject offlineBlock, Object onlineBlock)
        {
            if (offlineBlock == null)
            {
                throw new System.ArgumentNullException("offlineBlock");
            }

            if (onlineBlock == null)
            {
                throw new System.ArgumentNullException("onlineBlock");
            }

            // Calculate the structure signature offline
            var offlineStructureSignature = SignatureFacade.Instance.GetStructureSignature(offlineBlock);

            // The Value is disposed even when the attribute read fails or the signatures differ.
            using (var onlineAttributeValue = new Value())
            {
                // Get the structure signature online.
                if (onlineBlock.GetVariable(new Aid(7733u), onlineAttributeValue).Succeeded)
                {
                    // The signature is read as a Timestamp and its 64-bit value reinterpreted as
                    // the signature number.
                    var onlineStructureSignature =
                        (ulong)GetOmsPlusBlockAttributeValue
                            <Timestamp>(onlineBlock, Automation.OMSPlus.IDs.DB.Attribute_Ids.ATTRIBUTE_UC_STRUCTURE_SIGNATURE).Int64Value;

                    // Ok, the structure signatures make clear that nothing about the structure has changed.
                    // No additional comparison necessary.
                    if (offlineStructureSignature == onlineStructureSignature)
                    {
                        return true;
                    }
                }
            }

            // Reached when the attribute is absent or the signatures differ, so the caller falls
            // through to the full comparison.
            return false;
        }

        /// <summary>
        /// Gets the OMS plus block attribute value.
        /// </summary>
        /// <typeparam name="T">The type of the requested attribute</typeparam>
        /// <param name="onlineBlock">The online block.</param>
        /// <param name="attributeIds">The attribute ids.</param>
        /// <returns>The value of the requested attribute</returns>
        private static T GetOmsPlusBlockAttributeValue<T>(Object onlineBlock, Automation.OMSPlus.IDs.DB.Attribute_Ids attributeIds)
        {
            // Boxing to object first lets the untyped attribute value be cast to any requested T.
            return (T)OmsPlusBlockUtilities2.GetAttributeValue(onlineBlock, (uint)attributeIds);
        }

        /// <summary>
        /// Determines whether the reserve of a data block is used. Returns false if the DB has no interface info.
        /// </summary>
        /// <param name="loadContext">The load context.</param>
        /// <param name="offlineBlock">The offline block.</param>
        /// <param name="onlineBlock">The online block.</param>
        /// <returns><c>true</c> if the reserve of a data block is used; otherwise, <c>false</c></returns>   
        bool IDatablockChecker.IsDBReserveUsed(IPlusLoadContext loadContext, Automation.ObjectFrame.ICoreObject offlineBlock, Object onlineBlock)
        {
            // LoadContextData is checked as well because the comparer is read from it below.
            if (loadContext?.LoadContextData == null || offlineBlock == null || onlineBlock == null)
            {
                throw new System.ArgumentException("loadContext,loadContext?.LoadContextData,offlineBlock,onlineBlock");
            }

            var offlineGeneralDataBlock = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (offlineGeneralDataBlock == null
                || offlineGeneralDataBlock.BlockType != BlockType.DATA_BLOCK)
            {
                return false;
            }

            // Without a comparer the reserve is reported as used.
            if (loadContext.LoadContextData.ConfiguredTypesComparer == null)
            {
                //// for not implemented plcs in Series
                return true;
            }

            var offlineBlockSubstitute = ((IGlobalRidService)loadContext.RidService).GetDbSubstituteObject(offlineBlock);

            // if db is intance db of fb substitute is not null
            if (offlineBlockSubstitute == null)
            {
                offlineBlockSubstitute = offlineBlock;
            }

            var iBlock = offlineBlockSubstitute.GetIECPLObject() as IBlock;
            // For library structures the extension is not used.
            if ((iBlock == null) || (iBlock.PlcLibraryInfo != null))
            {
                return false;
            }

            var dBInterface = iBlock.BlockInterface as IBLBlockInterfaceInternal;
            // Only the internal interface type exposes the extension flag; any other interface
            // gives false.
            return dBInterface != null && dBInterface.IsExtensionMemoryUsed;
        }

        /// <summary>
        /// Determines whether the specified structure is an instance DB of a procedural diagnostic block.
        /// </summary>
        /// <param name="offlineBlock">The offline block.</param>
        /// <returns><c>true</c> if this structure is an instance DB of a PROD O; otherwise, <c>false</c></returns>
        bool IDatablockChecker.IsInstanceDBofProDiagFB(ICoreObject offlineBlock)
        {
            if (offlineBlock == null)
            {
                return false;
            }

            var offlineGeneralDataBlock = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (offlineGeneralDataBlock == null
                || offlineGeneralDataBlock.BlockType != BlockType.DATA_BLOCK)
            {
                return false;
            }

            // A fresh global RID service is created here because this check gets no load context.
            var ridService = new RidService.RidServiceFactory().GetGlobalRidService();
            var offlineBlockSubstitute = ridService.GetDbSubstituteObject(offlineBlock);

            // if db is not an instance db of an FB return false
            if (offlineBlockSubstitute == null)
            {
                return false;
            }

            var iDataBlock = offlineBlockSubstitute.GetIECPLObject() as IBlock;

            // if this DB is an instance DB of a PROD_O return true
            if (iDataBlock == null || iDataBlock.Language != Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.ProDiag)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the attribute 'non-retain' of a data block has changed.
        /// </summary>
        /// <param name="offlineBlock">The offline block.</param>
        /// <param name="onlineBlock">The online block.</param>
        /// <returns><c>true</c> if the 'non-retain' attribute of a data block has changed; otherwise, <c>false</c>. If the block is not a data block return <c>false</c></returns>
        bool IDatablockChecker.HasDBUnlinkedAttributeChanged(ICoreObject offlineBlock, Object onlineBlock)
        {
            if (offlineBlock == null)
            {
                throw new System.ArgumentNullException("offlineBlock");
            }

            if (onlineBlock == null)
            {
                throw new System.ArgumentNullException("onlineBlock");
            }

            // check if this is a datablock
            var offlineGeneralDataBlock = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (offlineGeneralDataBlock == null
                || offlineGeneralDataBlock.BlockType != BlockType.DATA_BLOCK)
            {
                return false;
            }

            var propertyKey = InternalUtilities.AsString(BlockAttribute.nonretain_dbase);
            // The offline flag defaults to false when the expando data is missing.
            bool offlineAttribute = offlineBlock.GetIECPLExpandoData(propertyKey, false);
            var iecplBlock = offlineBlock.GetIECPLObject();
            // Without an IECPL object there is nothing to compare, so no change is reported.
            if (iecplBlock == null)
            {
                return false;
            }

            // The online attribute is cast to bool, so it must be present and boolean or this
            // throws.
            bool onlineAttributeChange = (bool)OmsPlusBlockUtilities2.GetAttributeValue(onlineBlock, 2527u);

            return !(onlineAttributeChange == offlineAttribute);
        }

        /// <summary>
        /// Determines whether the flag 'SetInIDBToRetain' of a Data Block has changed.
        /// </summary>
        /// <param name="offlineBlock">The offline block.</param>
        /// <param name="onlineBlock">The online block.</param>
        /// <returns><c>true</c> if the 'SetInIDBToRetain' flag has changed; otherwise, <c>false</c>. If the block is not a Data Block return <c>false</c></returns>
        bool IDatablockChecker.HasDBSetInIDBToRetain(ICoreObject offlineBlock, Object onlineBlock)
        {
            if (offlineBlock == null)
            {
                throw new System.ArgumentNullException("offlineBlock");
            }

            if (onlineBlock == null)
            {
                throw new System.ArgumentNullException("onlineBlock");
            }

            // Check if this is a Data Block.
            var offlineGeneralDataBlock = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (offlineGeneralDataBlock == null
                || offlineGeneralDataBlock.BlockType != BlockType.DATA_BLOCK)
            {
                return false;
            }

            // If IECPLBlock is null or DB is not to be used (=IDB), return false.
            var iecPlBlock = offlineBlock.GetIECPLObject();
            if (iecPlBlock == null || !(iecPlBlock is IDataBlock))
            {
                return false;
            }

            // Has this instance DB discarded retain attribute because it origins from another technology than the public-only data block?
            // --> ignore retain attribute difference
            if (((IDataBlock)iecPlBlock).GetBlockAttribute(BlockAttribute.ExcludeInExtensionLimit))
            {
                if (((IDataBlock)iecPlBlock).DatablockType.Type != DatablockType.UDT_INSTANCE_IDB)
                {
                    // Data block not based on an S1 UDT is not relevant
                    return false;
                }
            }

            // Get the Non-Retain attribute; S is FALSE, N is TRUE.
            bool offlineNonRetainAttribute = false;
            bool onlineNonRetainAttribute = false;

            // The offline retain flag is inverted to match the non-retain sense of the online
            // attribute.
            offlineNonRetainAttribute = !((IDataBlock)iecPlBlock).GetBlockAttribute(BlockAttribute.retain);
            onlineNonRetainAttribute = (bool)OmsPlusBlockUtilities2.GetAttributeValue(onlineBlock, OMsPlusAttributes.DB_RETAIN);

            return !(onlineNonRetainAttribute == offlineNonRetainAttribute);
        }

        /// <summary>
        /// Determines whether the classic retain attribute 'Attribute_Non_Retain' of a data block has changed.
        /// </summary>
        /// <param name="offlineBlock">The offline block.</param>
        /// <param name="onlineBlock">The online block.</param>
        /// <returns><c>true</c> if the retain attribute of a data block has changed; otherwise, <c>false</c>. If the block is not a data block return <c>false</c></returns>
        bool IDatablockChecker.HasDBClassicRetainAttributeChanged(ICoreObject offlineBlock, Object onlineBlock)
        {
            if (offlineBlock == null)
            {
                throw new System.ArgumentNullException("offlineBlock");
            }

            if (onlineBlock == null)
            {
                throw new System.ArgumentNullException("onlineBlock");
            }

            // check if this is a datablock
            var offlineGeneralDataBlock = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (offlineGeneralDataBlock == null
                || offlineGeneralDataBlock.BlockType != BlockType.DATA_BLOCK)
            {
                return false;
            }

            // Data blocks of type IDatablockType.UdtInstanceIdb are not applicable.
            // The technology could be X for this type of Data Block.
            var iecPlBlock = offlineBlock.GetIECPLObject();
            if (iecPlBlock == null || !(iecPlBlock is IDataBlock))
            {
                return false;
            }

            // Is this data block based on an S1 UDT?
            if (((IDataBlock)iecPlBlock).GetBlockAttribute(BlockAttribute.UdtInstanceIdb))
            {
                // Not applicable because S7 dataBlocks based on a UDT are not classic retain.
                return false;
            }

            bool offlineNonRetainAttribute = false;
            bool onlineNonRetainAttribute = false;

            offlineNonRetainAttribute = !((IDataBlock)iecPlBlock).GetBlockAttribute(BlockAttribute.retain);
            onlineNonRetainAttribute = (bool)OmsPlusBlockUtilities2.GetAttributeValue(onlineBlock, OMsPlusAttributes.DB_RETAIN);

            return !(onlineNonRetainAttribute == offlineNonRetainAttribute);
        }

        /// <summary>
        /// Determines whether if a given data block is access data block.
        /// </summary>
        /// <param name="offlineBlock">The offline block.</param>
        /// <returns>Returns <c>true</c> if the data block is an access data block.</returns>
        bool IDatablockChecker.IsAccessDB(Automation.ObjectFrame.ICoreObject offlineBlock)
        {
            // A non-data block is never an access DB.
            var isAccessDataBlock = false;
            var iecplObj = IecplUtilities.GetIECPLObject(offlineBlock);

            if (iecplObj.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.DATA_BLOCK)
            {
                // The cast assumes every object reporting DATA_BLOCK is an IDataBlock.
                var dataBlock = iecplObj as IDataBlock;
                if (dataBlock.Technology == DataBlockTechnology.ACCESS)
                {
                    isAccessDataBlock = true;
                }
            }

            return isAccessDataBlock;
        }

        /// <summary>
        /// Checks for changes in the DB's property "ForceDownloadWithReInitId"
        /// </summary>
        /// <param name="loadContext">The load context instance</param>
        /// <param name="offlineBlock">The offline block which is the base for the load operation</param>
        /// <param name="onlineBlockRid">The rid of the online block loaded from PLC</param>
        /// <returns>True if a change in the property is detected or the online block is not found.</returns>
        bool IDatablockChecker.HasDBForceDownloadWithReInitIDChanged(IPlusLoadContext loadContext, ICoreObject offlineBlock, OnlineRid onlineBlockRid)
        {
            if (loadContext == null)
            {
                throw new System.ArgumentNullException("loadContext");
            }

            if (offlineBlock == null)
            {
                throw new System.ArgumentNullException("offlineBlock");
            }

            if (onlineBlockRid == null)
            {
                throw new System.ArgumentNullException("onlineBlockRid");
            }

            // A missing internal data block or an empty ID both give Guid.Empty, meaning nothing
            // to compare.
            var offlineProtectionGuid = (offlineBlock.GetIECPLObject() as Blocks.DOLInternal.IDataBlockInternal)?.ForceDownloadWithReInitID ?? System.Guid.Empty;

            //// Normally only supported by DB of forced blocks
            if (offlineProtectionGuid == System.Guid.Empty)
            {
                return false;
            }

            var onlineEntity = loadContext.LoadContextData?.OnlineModel?.PlcContent?.GetEntity(onlineBlockRid.ToEntityInstanceId());

            // When the online entity cannot be found the property is treated as changed.
            if (onlineEntity == null)
            {
                return true;
            }

            var onlineProtectionGuid = onlineEntity.GetPropertyValue<System.Guid>("ForceDownloadWithReInitID");

            return offlineProtectionGuid != onlineProtectionGuid;
        }

        /// <summary>
        /// Evaluate if keep values not supported for data block because of fields with values
        /// changed or removed
        /// </summary>
        /// <param name="loadContext">The load context instance</param>
        /// <param name="offlineBlock">The offline block which is the base for the load operation</param>
        /// <returns>True is keepvalues not supported.</returns>
        public bool DoesDbStructureModificationSupportKeepValues(IPlusLoadContext loadContext, Automation.ObjectFrame.ICoreObject offlineBlock)
        {
            if (loadContext == null || offlineBlock == null)
            {
                throw new System.ArgumentNullException("loadContext,offlineBlock,onlineBlock");
            }

            var offlineGeneralDataBlock = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (offlineGeneralDataBlock == null
                || offlineGeneralDataBlock.BlockType != BlockType.DATA_BLOCK)
            {
                return false;
            }

            // For an instance DB the substitute is checked instead of the block itself.
            var offlineBlockSubstitute = ((IGlobalRidService)loadContext.RidService).GetDbSubstituteObject(offlineBlock) ?? offlineBlock;

            // Without a comparer keep values count as unsupported, as HasDBIncompatibleStructure
            // reports such a block incompatible.
            return loadContext.LoadContextData.ConfiguredTypesComparer?.DoesDbStructureModificationSupportKeepValues(offlineBlockSubstitute, loadContext.LoadContextData.OnlineModel.GetTypeInfoWithMembersNames) ?? false;
        }

        /// <summary>
        /// Evaluate if keep values not supported for whole data block, e.g. because block
        /// has been deleted from configured types.
        /// </summary>
        /// <param name="loadContext">The load context instance</param>
        /// <param name="offlineBlock">The offline block which is the base for the load operation</param>
        /// <returns>True is keepvalues not supported.</returns>
        public bool GetEvaluationStatusForKeepValues(IPlusLoadContext loadContext, Automation.ObjectFrame.ICoreObject offlineBlock)
        {
            if (loadContext == null || offlineBlock == null)
            {
                throw new System.ArgumentNullException("loadContext,offlineBlock,onlineBlock");
            }

            var offlineGeneralDataBlock = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (offlineGeneralDataBlock == null
                || offlineGeneralDataBlock.BlockType != BlockType.DATA_BLOCK)
            {
                return false;
            }

            var offlineBlockSubstitute = ((IGlobalRidService)loadContext.RidService).GetDbSubstituteObject(offlineBlock) ?? offlineBlock;

            return loadContext.LoadContextData.ConfiguredTypesComparer?.GetEvaluationStatusForKeepValues(offlineBlockSubstitute) ?? false;
        }

        /// <summary>
        /// Determines whether the specified data block is not suitable for the "keep values" feature
        /// </summary>
        /// <param name="offlineBlock">The offline block.</param>
        /// <returns>returns <c>true</c> whether the data block is not suitable for the "keep values" feature for <c>false</c></returns>
        public bool IsKeepValuesUnsupportedForDB(ICoreObject offlineBlock)
        {
            if (offlineBlock == null)
            {
                throw new System.ArgumentNullException("offlineBlock");
            }

            var offlineGeneralDataBlock = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            if (offlineGeneralDataBlock == null
                || offlineGeneralDataBlock.BlockType != BlockType.DATA_BLOCK)
            {
                return false;
            }

            var db = offlineBlock.GetIECPLObject() as IDataBlock;
            if (db == null)
            {
                return false;
            }

            // Any one of these conditions is enough to make keep-values unsupported.
            var isClassicRetained = !db.GetBlockAttribute(BlockAttribute.UdtInstanceIdb);
            var isGlobalRetainDB = (db.DatablockType.Type == DatablockType.REPEAT_RETENTIVE_DB);
            // The type code is compared as an int against the class constants 259 and 257.
            var isIDBForGlobalRetain = ((int)db.DatablockType.Type == GlobalRetainIdbDatablockType);
            // The standard (non-optimized) and access technologies both count as S7-style here.
            var isS7StyleOptimized = db.Technology == DataBlockTechnology.NOT_OPTIMIZED || db.Technology == DataBlockTechnology.ACCESS;
            var isStandardViaIDB = ((int)db.DatablockType.Type == StandardIdbDatablockType);

            return isClassicRetained || isGlobalRetainDB || isIDBForGlobalRetain || isS7StyleOptimized || isStandardViaIDB;
        }
    }
}
