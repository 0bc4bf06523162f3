namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    using System;
    using System.Linq;
    using Automation.ObjectFrame;
    using Interface;
    using Interface.FOM.FBlockExtensions;
    using Interface.KnowHow;
    using Interface.Utilities;
    using global::Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using global::Siemens.Welrator.Safety.Model;
    using PlcLanguages.BlockLogic;

    /// <summary>
    /// Implements the storage location for a classic CU that has to deduce identity from block type
    /// </summary>
    internal class ClassicStorageLocation : StorageLocationBase
    {
        private readonly IFBlockTypeIdentityMap m_BlockTypeIdentityMap;
        private readonly IFailsafeKnowHowFactory m_KnowHowFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicStorageLocation"/> class.
        /// </summary>
        /// <param name="blockTypeIdentityMap">
        /// Maps block identities. Must not be <c>null</c>
        /// </param>
        /// <param name="knowHowFactory">
        /// The know how factory. Must not be <c>null</c>
        /// </param>
        public ClassicStorageLocation(IFBlockTypeIdentityMap blockTypeIdentityMap, IFailsafeKnowHowFactory knowHowFactory)
        {
            if (blockTypeIdentityMap == null)
            {
                throw new ArgumentNullException("blockTypeIdentityMap");
            }

            if (knowHowFactory == null)
            {
                throw new ArgumentNullException("knowHowFactory");
            }

            this.m_BlockTypeIdentityMap = blockTypeIdentityMap;
            this.m_KnowHowFactory = knowHowFactory;
        }

        /// <inheritdoc />
        public override FBlockIdentity GetIdentity(ICoreObject coreObject)
        {
            // With no library know-how the type stays FailsafeBlockType.Null, which the map does
            // not hold, so the result is the Undefined identity.
            var knowHow = this.m_KnowHowFactory.LibraryKnowHow;
            var type = FailsafeBlockType.Null;
            if (knowHow != null)
            {
                type = knowHow.GetS7FBlkType(coreObject);
                // Only FailsafeUserDBRtgCom is refined here; every other type passes through
                // unchanged.
                type = this.IdentifyEnvironmentDependentBlockType(coreObject, type);
            }

            // The library-proxy check runs on the refined type, so a block refined to IDB or
            // SafetyCommunicationDataBlock is never taken for a proxy.
            if (this.IsLibProxy(coreObject, type))
            {
                return new FBlockIdentity(BlockMainRole.Plain, BlockOrigin.SafeyLib, BlockGroup.EmptyGroup);
            }

            // Types not in the map yield Plain-free Undefined role and origin with an empty group
            // rather than an exception.
            return this.m_BlockTypeIdentityMap.CreateFBlockIdentiy(type);
        }

        /// <inheritdoc />
        public override void SetIdentity(ICoreObject coreObject, FBlockIdentity fBlockIdentity)
        {
            // Nothing is written here; the identity is always recomputed from the block, so a
            // differing identity throws instead of being stored.
            var id = this.GetIdentity(coreObject);
            this.VaildateEqualIdentities(id, fBlockIdentity);
        }

        /// <summary>
        /// Identify block type
        /// </summary>
        /// <param name="coreObject">Core object of the block to identify</param>
        /// <param name="failsafeBlockType">Block type without environment evaluation</param>
        /// <returns>Block type</returns>
        private FailsafeBlockType IdentifyEnvironmentDependentBlockType(ICoreObject coreObject, FailsafeBlockType failsafeBlockType)
        {
            // The instance-DB test comes first, so a block that is both an instance DB and linked
            // to runtime group communication becomes IDB.
            if (failsafeBlockType == FailsafeBlockType.FailsafeUserDBRtgCom)
            {
                if (this.IsProxyIdb(coreObject))
                {
                    failsafeBlockType = FailsafeBlockType.IDB;
                }
                else if (this.IsUserDbRtgComDb(coreObject))
                {
                    failsafeBlockType = FailsafeBlockType.SafetyCommunicationDataBlock;
                }
            }

            return failsafeBlockType;
        }

        /// <summary>
        /// Determines whether the specified core object is proxy of IDB.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns><c>true</c> if is proxy of IDB; otherwise, <c>false</c>.</returns>
        private bool IsProxyIdb(ICoreObject coreObject)
        {
            var bl = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(coreObject) as IDataBlock;
            if (bl == null)
            {
                return false;
            }

            return bl.DatablockType.Type == DatablockType.InstanceDdb;
        }

        /// <summary>
        /// Determines whether the specified core object is outgoing communication DB.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns><c>true</c> if the specified core object is a communication DB; otherwise, <c>false</c>.</returns>
        private bool IsUserDbRtgComDb(ICoreObject coreObject)
        {
            var rtgComDbRelations = coreObject.GetLinkedObjects(RuntimegroupCommunicationInfo.InRelations.SafetyCommunicationDataBlockToRuntimegroupCommunicationInfo);
            // The linked-object list is materialised and disposed before checking, so the
            // enumeration is not left open.
            return rtgComDbRelations.ToListAndDispose().Any();
        }

        /// <summary>
        /// Determines whether the specified core object is identified as common SafetyProgram block.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="failsafeBlockType">The block type.</param>
        /// <returns><c>true</c> if the specified core object is common SafetyProgram block; otherwise, <c>false</c>.</returns>
        private bool IsLibProxy(ICoreObject coreObject, FailsafeBlockType failsafeBlockType)
        {
            if (failsafeBlockType == FailsafeBlockType.FailsafeUserDB)
            {
                var block = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(coreObject) as IBlock;
                // Only FailsafeUserDB blocks written in SafetyFB or SafetyFC count as proxies; a
                // block that cannot be resolved returns false.
                if ((block != null && block.Language == ProgrammingLanguage.SafetyFB) || (block != null && block.Language == ProgrammingLanguage.SafetyFC))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
