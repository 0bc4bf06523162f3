/*
 * Carries safety module info data into the new model. In the first step, StoredNameStorage is
 * copied from the FModuleInfo expando. Two base addresses and a function block relation are moved
 * from each ModuleInfoExtension to the ModuleInfo reached through its
 * ModuleInfoExtensionToModuleInfo relation. After these described transforms,
 * HandleExtentedTransformations walks every FModuleInfo that the collector marks for upgrade on
 * the CPU. For three expando attributes, it clears a stored link to an old block info and links
 * the module info to the block info of the upgraded block instead. Context, the object collector,
 * the accessor and the upgrade's object mappings all come from the base task.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Convert.SPLUpgradeIntegration;
using Siemens.Welrator.Safety.Interface.Utilities;

using ModuleInfo = Siemens.Welrator.FPlus.FEngine.Interface.Model.ModuleInfo;
using IModuleInfoExtension = Siemens.Welrator.FPlus.FEngine.Interface.Model.IModuleInfoExtension;
using ModuleInfoExtension = Siemens.Welrator.FPlus.FEngine.Interface.Model.ModuleInfoExtension;
using FailsafePlusBlockInfo = Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafePlusBlockInfo;

using FModuleInfo = Siemens.Welrator.Safety.Model.FModuleInfo;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks
{
    /// <summary>
    /// ModuleConvertTask
    /// </summary>
    internal class ModuleConvertTask : ModelRelocatorBaseTask
    {
        /// <summary>
        /// The same name is used as source and target, so the value keeps its name when it moves to
        /// IFModuleInfo.
        /// </summary>
        private static readonly string ExpandoAttributeNameStoredNameStorage = "StoredNameStorage";


        /// <inheritdoc/>
        protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeTransformDesc>> GetLocalExpandoTransformDescriptions()
        {
            // There is one description: on FModuleInfo objects, the StoredNameStorage attribute of
            // the IFModuleInfoExpando expando is moved to the IFModuleInfo interface.
            return new List<IExpandoTransformDesc<IExpandoAttributeTransformDesc>>() {
                new ExpandoTransformDesc<IExpandoAttributeTransformDesc>(
                    typeof(Welrator.Safety.Model.FModuleInfo),
                    typeof(Welrator.Safety.Model.IFModuleInfoExpando),
                    new List<IExpandoAttributeTransformDesc> {
                        new ExpandoAttributeTransformDesc(typeof(Welrator.Safety.Model.IFModuleInfo), ExpandoAttributeNameStoredNameStorage, ExpandoAttributeNameStoredNameStorage)
                    }),
            };
        }

        /// <inheritdoc/>
        protected override IEnumerable<IObjectTypeTransformDesc> GetObjectTypeTransformDescriptions()
        {
            // For each ModuleInfoExtension, the resolver follows ModuleInfoExtensionToModuleInfo
            // to the ModuleInfo. InputBaseAddress and OutputBaseAddress are copied there under the
            // same names, and the ModuleFunctionBlock relation becomes
            // FModuleInfoToCoverFunctionBlock.
            return new List<IObjectTypeTransformDesc>
            {
                new ObjectTypeTransformDesc(
                    typeof(ModuleInfoExtension),
                    typeof(IModuleInfoExtension),
                    new List<IAttributeRelocateTransformDesc>{ 
                        new AttributeRelocateTransformDesc(typeof(ModuleInfo), new SourceToTargetRelationResolver(ModuleInfoExtension.ModuleInfoExtensionToModuleInfo), typeof(Welrator.Safety.Model.IFModuleInfo), "InputBaseAddress", "InputBaseAddress"),
                        new AttributeRelocateTransformDesc(typeof(ModuleInfo), new SourceToTargetRelationResolver(ModuleInfoExtension.ModuleInfoExtensionToModuleInfo), typeof(Welrator.Safety.Model.IFModuleInfo), "OutputBaseAddress", "OutputBaseAddress"),
                    },
                    new List<IRelationTransformDesc>
                    {
                        new RelationTransformDesc(
                            new SourceToTargetRelationResolver(ModuleInfoExtension.ModuleInfoExtensionToModuleInfo),
                            typeof(ModuleInfo),
                            ModuleInfoExtension.ModuleFunctionBlock,
                            FModuleInfo.FModuleInfoToCoverFunctionBlock)
                    }),
            };
        }


        /// <inheritdoc/>
        protected override void HandleExtentedTransformations()
        {
            // Only objects of type FModuleInfo that the collector reports as to be upgraded for
            // this CPU are visited.
            foreach (var moduleInfo in Context.ObjectCollector.GetObjectsToUpgrade(Context.Cpu, typeof(Welrator.Safety.Model.FModuleInfo)))
            {
                // linked objects are relocated and handled by the ExpandoLinkUpdater, not found ones are handled here 
                SearchAndReplaceExpandoLinksToFPlusBlockInfo(moduleInfo, "ModuleInfoTo2ndIdb", Welrator.Safety.Model.FModuleInfo.FModuleInfoToSecondCoverInstanceDataBlock);
                // Each attribute is handled on its own: a missing expando or an empty attribute
                // skips only that link. Each attribute name is paired with its own target
                // relation.
                SearchAndReplaceExpandoLinksToFPlusBlockInfo(moduleInfo, "ModuleInfoToSecondCoverFb", Welrator.Safety.Model.FModuleInfo.FModuleInfoToSecondCoverFunctionBlock);
                SearchAndReplaceExpandoLinksToFPlusBlockInfo(moduleInfo, "ModuleInfoToModuleDriverSchema", Welrator.Safety.Model.FModuleInfo.FModuleInfosToBlockInfoDriverSchema);
            }
        }

        /// <summary>
        /// handles FModuleInfos Links to FModuleInfoExpando
        /// </summary>
        /// <param name="moduleInfo">source FModuleInfo</param>
        /// <param name="expandoAttributeName">expando attribute name</param>
        /// <param name="relationToSet">target relation to new block info</param>
        private void SearchAndReplaceExpandoLinksToFPlusBlockInfo(ICoreObject moduleInfo, string expandoAttributeName, RelationId relationToSet)
        {
            // The resolver follows the code block and data block relations of
            // FailsafePlusBlockInfo, so a stored block info can be traced back to its block on the
            // old model.
            SourceToTargetRelationResolver blockInfo2blockResolver = new SourceToTargetRelationResolver(FailsafePlusBlockInfo.CodeBlockData, FailsafePlusBlockInfo.DataBlockData);
            if (!Context.ObjectFrameAccessor.TryGetExpando(moduleInfo, typeof(Welrator.Safety.Model.IFModuleInfoExpando), out var targetExpando))
            {
                // nothing to search for
                return;
            }
            // The cast with as turns a value that is not an ICoreObject into null, so such a value
            // is treated like an absent link.
            ICoreObject sourceFPlusBlockInfo = targetExpando.GetAttribute(expandoAttributeName) as ICoreObject;
            if (sourceFPlusBlockInfo == null)
            {
                // nothing to search for
                return;
            }

            // The attribute is cleared before the block is looked up. If a later step throws or
            // returns, the expando no longer holds the old link, and a repeated pass finds null
            // and returns.
            targetExpando.SetAttribute(expandoAttributeName, null);

            // A block info that resolves to no block is treated as an error, and the throw stops
            // the conversion of this module info.
            if (!blockInfo2blockResolver.TryResolveTargetObjectOnOldModel(sourceFPlusBlockInfo, out var sourceBlock))
            {
                throw new InvalidOperationException("No block found for FailsafePlusBlockInfo");
            }
            ICoreObject targetBlock = Context.SplClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(sourceBlock);
            if (targetBlock.Equals(sourceBlock))
            {
                return; // block was already converted, no new block needed to link
            }
            // The block info is taken from the upgraded block. A block without one throws, and the
            // block's name is put in the message.
            ICoreObject targetFPlusBlockInfo = ModelUtilities.GetBlockInfo(targetBlock);
            if (targetFPlusBlockInfo == null)
            {
                throw new InvalidOperationException("No FBlockInfo object found for block " + targetBlock.GetName());
            }

            // The link is added on the relation passed in, so the three calls above produce the
            // second-cover IDB, second-cover FB and driver schema links.
            moduleInfo.AddLink(relationToSet, targetFPlusBlockInfo);

        }
    }
}
