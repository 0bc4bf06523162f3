/*
 * Records the cover driver's relations in the object frame model between a module's or channel's
 * info core object and the core objects of driver blocks. It also records the relations between
 * the CPU's failsafe info and cover schemas. Most operations come in add/remove pairs per
 * relation. Replacing a link is done either by clearing the relation and re-adding, by the base
 * helper RemovePossibleLinkCardinality1 deciding whether a new link must be added, or by skipping
 * when the same block is already linked. Some methods link a block's BlockInfo core object through
 * GetFBlockInfo, while others link the block wrapper's encapsulated core object directly, so each
 * add and its matching remove must use the same kind of target.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Model;
using static Siemens.Welrator.Safety.Interface.CoreObjectExtensions;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks
{
    /// <summary>
    /// The driver model for the F_COVER driver
    /// </summary>
    internal class FCoverDriverBlocksModel : ModelBase, ICoverDriverBlocksModel
    {
        /// <summary>
        /// See base documentation
        /// </summary>
        public void CoverSchemaAddModuleUserRelevant(IFModule periphery, IFFunctionBlock driverFb)
        {
            var moduleInfo = ModuleInfoCore(periphery);
            var blockCore = driverFb.ExtractEncapsulatedCoreObject();
            // The link is added below only when this base helper returns true. A false result
            // leaves the relation as it stands and skips detaching from module schemata.
            var linkCreated = RemovePossibleLinkCardinality1(moduleInfo, FModuleInfo.FModuleInfoToCoverFunctionBlock, blockCore);
            if (linkCreated)
            {
                // Before the module gets a new user-relevant function block, it is detached from
                // every module driver schema it currently lists.
                foreach (var moduleDriverSchema in periphery.GetDriverConceptModule<ICoverModule>().ModuleSchemata)
                {
                    RemoveModuleFromModuleDriverSchema(periphery.GetDriverConceptModule<ICoverModule>(), moduleDriverSchema);
                }

                // The link target is the function block's own encapsulated core object, not its
                // BlockInfo as used by the AddLink helper.
                moduleInfo.AddLink(FModuleInfo.FModuleInfoToCoverFunctionBlock, blockCore);
            }                 
        }

        /// <summary>
        /// See base documentation
        /// </summary>
        public void CoverSchemaRemoveModuleUserRelevant(IFModule periphery)
        {
            var moduleInfo = ModuleInfoCore(periphery);
            moduleInfo.RemoveLinks(FModuleInfo.FModuleInfoToCoverFunctionBlock);           
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void CoverSchemaAddModuleShadow(IFModule periphery, IFFunctionBlock driverFb)
        {
            // Adds a link without clearing the relation first. CoverSchemaRemoveModuleShadow is
            // what clears it.
            AddLink(periphery, driverFb, FModuleInfo.FModuleInfoToSecondCoverFunctionBlock);
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void CoverSchemaRemoveModuleShadow(IFModule periphery)
        {
            RemoveLink(periphery, FModuleInfo.FModuleInfoToSecondCoverFunctionBlock);
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void CoverInstanceAddModuleShadowBiDirectional(IFModule periphery, IFInstanceDataBlock idb)
        {
            // CoverPeripheryAdd calls this with the newly created shadow IDB.
            AddLink(periphery, idb, FModuleInfo.FModuleInfoToSecondCoverInstanceDataBlock);           
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void CoverInstanceRemoveModuleShadowBiDirectional(IFModule periphery)
        {            
            RemoveLink(periphery, FModuleInfo.FModuleInfoToSecondCoverInstanceDataBlock);
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void SetLinkFromCoverShadowInstanceToModule(IFModule periphery, IFInstanceDataBlock idb)
        {
            // Clearing the relation before adding leaves this IDB as the relation's only link.
            RemoveLink(periphery, FModuleInfo.FModuleInfoToSecondCoverInstanceDataBlock);
            AddLink(periphery, idb, FModuleInfo.FModuleInfoToSecondCoverInstanceDataBlock);
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void SetLinkFromCoverInstanceToModule(IFModule periphery, IFInstanceDataBlock idb)
        {
            var moduleInfo = ModuleInfoCore(periphery);
            var blockCore = idb.ExtractEncapsulatedCoreObject();
            // If the same block is already linked, the relation is left alone instead of being
            // removed and re-added.
            if (IsAlreadyLinked(moduleInfo, FModuleInfo.FModuleInfoToCoverInstanceDataBlock, blockCore))
            {
                return;
            }
            moduleInfo.RemoveLinks(FModuleInfo.FModuleInfoToCoverInstanceDataBlock);
            moduleInfo.AddLink(FModuleInfo.FModuleInfoToCoverInstanceDataBlock, blockCore);
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void CoverSchemaCreated(IDriverCoverSchema schema, ICoverFCpu coverCpu)
        {
            GetFailsafeInfoCoreFrom(coverCpu).AddLink(FailsafeInfo.FailsafeInfoToCoverSchemaCodeBlocks, schema.ExtractEncapsulatedCoreObject());
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void CoverSchemaDeleting(IDriverCoverSchema schema, ICoverFCpu coverCpu)
        {
            // Only the links between this CPU's failsafe info and this schema are removed. Other
            // schemas stay registered.
            GetFailsafeInfoCoreFrom(coverCpu).RemoveLinksBetween(FailsafeInfo.FailsafeInfoToCoverSchemaCodeBlocks, schema.ExtractEncapsulatedCoreObject());
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void AddModuleToModuleDriverSchema(ICoverModule module, IModuleDriverSchema moduleSchema)
        {
            // Links the schema block's BlockInfo, the same object
            // RemoveModuleFromModuleDriverSchema removes.
            AddLink(module.Module, moduleSchema.Block, FModuleInfo.FModuleInfosToBlockInfoDriverSchema);
        }

        private bool IsAlreadyLinked(ICoreObject moduleInfo, RelationId relationId, ICoreObject blockCore)
        {
            var oldBlock = default(ICoreObject);
            // No linked object means not linked. Otherwise the current target is compared with the
            // candidate by Equals.
            if (!moduleInfo.TryGetLinkedObject(relationId, out oldBlock))
            {
                return false;
            }

            return oldBlock.Equals(blockCore);
        }

        private ICoreObject GetFailsafeInfoCoreFrom(ICoverFCpu cpu)
        {
            // The failsafe info is reached through the F-CPU's CPU model.
            return cpu.FCpu.CpuModel.FailsafeInfoCore;
        }

        private ICoreObject GetFBlockInfo(IFBlock block)
        {
            return block.BlockInfo.ExtractEncapsulatedCoreObject();
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void RemoveModuleFromModuleDriverSchema(ICoverModule module, IModuleDriverSchema moduleSchema)
        {
            var moduleInfo = ModuleInfoCore(module.Module);
            var driverSchemaBlockInfoCore = GetFBlockInfo(moduleSchema.Block);
            // Only the link to this schema's block info is removed. Links to other module driver
            // schemata remain.
            moduleInfo.RemoveLinks(FModuleInfo.FModuleInfosToBlockInfoDriverSchema, driverSchemaBlockInfoCore);
        }

        private void AddLink(IFModule periphery, IFBlock block, RelationId relationIdFromPeripheryToFb)
        {
            var moduleInfo = ModuleInfoCore(periphery);
            var fbCore = GetFBlockInfo(block);
            // Targets the block's BlockInfo core object rather than the block's own core object.
            moduleInfo.AddLink(relationIdFromPeripheryToFb, fbCore);
        }

        private void RemoveLink(IFModule periphery, RelationId relationIdFromPeripheryToBlock)
        {
            var moduleInfo = ModuleInfoCore(periphery);
            moduleInfo.RemoveLinks(relationIdFromPeripheryToBlock);
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void AddChannelToChannelDriverSchema(ICoverChannel channel, IChannelDriverSchema channelDriverSchema)
        {
            var channelInfoOfChannel = channel.ExtractEncapsulatedCoreObject();
            var channelDriverSchemaBlockInfo = channelDriverSchema.Block.ExtractEncapsulatedCoreObject();
            // Same decision pattern as the module's user-relevant schema: the link is added only
            // when the helper reports it is needed.
            var hasLinkCreated = RemovePossibleLinkCardinality1(channelInfoOfChannel, FChannelInfo.FChannelInfoToChannelFunctionBlock, channelDriverSchemaBlockInfo);
            if (hasLinkCreated)
            {
                channelInfoOfChannel.AddLink(FChannelInfo.FChannelInfoToChannelFunctionBlock, channelDriverSchemaBlockInfo);
            }
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void AddChannelToQAnalogConvertSchema(ICoverChannel coverChannel, IQualifierConvertSchema qualifierConvertSchema)
        {
            var channelInfoOfChannel = coverChannel.ExtractEncapsulatedCoreObject();
            var qualifierConvertSchemaBlockInfo = qualifierConvertSchema.Block.ExtractEncapsulatedCoreObject();
            // The existing qualifier convert link is always replaced, without checking whether it
            // already points to this schema.
            channelInfoOfChannel.RemoveLinks(FChannelInfo.FChannelInfoToQAnalogConvertSchema);
            channelInfoOfChannel.AddLink(FChannelInfo.FChannelInfoToQAnalogConvertSchema, qualifierConvertSchemaBlockInfo);
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void RemoveChannelFromChannelDriverSchema(ICoverChannel channel)
        {
            var channelInfoOfChannel = channel.ExtractEncapsulatedCoreObject();
            channelInfoOfChannel.RemoveLinks(FChannelInfo.FChannelInfoToChannelFunctionBlock);
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void AddChannelToCoverInstance(ICoverChannel coverChannel, IDriverCoverInstance coverInstance)
        {
            var channelInfoOfChannel = coverChannel.ExtractEncapsulatedCoreObject();
            var coverInstanceBlockInfo = coverInstance.Block.ExtractEncapsulatedCoreObject();
            // A new link is added only when the helper returns true. Otherwise the channel's
            // instance link is left as it is.
            var hasLinkCreated = RemovePossibleLinkCardinality1(channelInfoOfChannel, FChannelInfo.FChannelInfoToChannelInstanceDataBlock, coverInstanceBlockInfo);
            if (hasLinkCreated)
            {
                channelInfoOfChannel.AddLink(FChannelInfo.FChannelInfoToChannelInstanceDataBlock, coverInstanceBlockInfo);
            }
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public void RemoveChannelFromCoverInstance(ICoverChannel coverChannel)
        {
            var channelInfoOfChannel = coverChannel.ExtractEncapsulatedCoreObject();
            channelInfoOfChannel.RemoveLinks(FChannelInfo.FChannelInfoToChannelInstanceDataBlock);
        }
    }
}
