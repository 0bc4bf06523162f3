/*
 * Runs a null conversion over old safety model objects that have no mapping yet. It reads
 * Mappings.xml through the file service into a model mapping and builds a null converter from it.
 * It then creates new instances in three groups: FailsafeInfo objects under the upgrade
 * counterpart of their parent, FailsafeChannel objects under the counterpart of each linked module
 * info, and FBlockInfo objects under the counterpart of their code and data blocks. Every old
 * object handed to CreateNewInstance is collected in one list. RelinkNewInstances runs only after
 * all three groups are created, so it receives the whole list.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.GlobalTasks
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Automation.Basics.FileService;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.FPlus.FEngine.Interface.Model;
    using Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade;
    using Siemens.Welrator.Lang.Upgrade.DOL.UpgradeService.Configuration.ModelMapping;
    using Siemens.Welrator.Safety.Convert.SPLUpgradeIntegration;

    internal class NullConvertTask : BaseConvertTask<ModelConvertContext>
    {
        private const string XmlFilePath = @"data\S7FP\Convert";
        private const string MappingFileName = "Mappings.xml";

        public override void Run()
        {
            IList<ICoreObject> translatedOldRootObjects = new List<ICoreObject>();
            IModelMapping modelMapping;
            // The using block closes the mapping file as soon as CreateModelMapping returns.
            using (var stream = GetMappingStream())
            {
                modelMapping = Context.SplClientModelUpgrade.NullConvertFactory.CreateModelMapping(stream);
            }

            var nullConvertManager = Context.SplClientModelUpgrade.NullConvertFactory.CreateNullConverter(modelMapping, new FDataTypeConverter(Context.SplClientModelUpgrade.NullConvertFactory.DefaultDataTypeConverter));

            // Handles leading types
            foreach (var failsafeInfo in this.GetOldModelObjectsOfTypeNotConvertedYet(typeof(FailsafeInfo)))
            {
                var newTargetObject = Context.SplClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(failsafeInfo.GetParent());
                nullConvertManager.CreateNewInstance(failsafeInfo, newTargetObject);
                // The old object, not the new instance, is recorded; RelinkNewInstances is given
                // these old roots.
                translatedOldRootObjects.Add(failsafeInfo);
            }

            // Runs after the FailsafeInfo loop; channels are handled before FBlockInfo objects.
            this.HandleParentlessObjects(nullConvertManager, translatedOldRootObjects);

            nullConvertManager.RelinkNewInstances(translatedOldRootObjects);
        }

        private void HandleParentlessObjects(INullConverter nullConverter, IList<ICoreObject> translatedOldRootObjects)
        {
            this.HandleFailsafeChannelObjects(nullConverter, translatedOldRootObjects);
            this.HandleFBlockInfoObjects(nullConverter, translatedOldRootObjects);
        }

        private void HandleFBlockInfoObjects(INullConverter nullConverter, IList<ICoreObject> translatedOldRootObjects)
        {
            foreach (var fBlockInfo in this.GetOldModelObjectsOfTypeNotConvertedYet(typeof(FBlockInfo)))
            {
                var blocks = this.GetLinkedBlock(fBlockInfo);
                // Null results and blocks with IsTRef set are skipped. When both the code block
                // and the data block pass, one FBlockInfo gets two new instances and appears twice
                // in the list.
                var upgradeBlocks = blocks.Where(t => t != null && !t.IsTRef);

                foreach (var upgradeBlock in upgradeBlocks)
                {
                    var newBlock = Context.SplClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(upgradeBlock);

                    // If GetNewUpgradeObjectFor hands back the very same block object, that block
                    // has no separate upgrade object and no instance is created under it.
                    if (newBlock != upgradeBlock)
                    {
                        nullConverter.CreateNewInstance(fBlockInfo, newBlock);
                        translatedOldRootObjects.Add(fBlockInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Yields the code block first, then the data block; the caller filters out any null
        /// result.
        /// </summary>
        private IEnumerable<ICoreObject> GetLinkedBlock(ICoreObject oldSourceObject)
        {
            yield return oldSourceObject.GetLinkedObject(FBlockInfo.CodeBlock);
            yield return oldSourceObject.GetLinkedObject(FBlockInfo.DataBlock);
        }

        private void HandleFailsafeChannelObjects(INullConverter nullConverter, IList<ICoreObject> translatedOldRootObjects)
        {
            foreach (var failsafeChannel in this.GetOldModelObjectsOfTypeNotConvertedYet(typeof(FailsafeChannel)))
            {
                // Links are read through ObjectFrameAccessor in detached-only mode. A channel with
                // three extensions gets three new instances and is added to the list three times.
                var failsafeChannelExtensions = Context.ObjectFrameAccessor.GetLinkedObjects(failsafeChannel, FailsafeChannel.FailsafeChannelToModuleInfoExtension);

                foreach (var failsafeChannelExtension in failsafeChannelExtensions)
                {
                    var moduleInfo = Context.ObjectFrameAccessor.GetLinkedObject(failsafeChannelExtension, ModuleInfoExtension.ModuleInfoExtensionToModuleInfo);
                    var upgradeModuleInfo = Context.SplClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(moduleInfo);

                    nullConverter.CreateNewInstance(failsafeChannel, upgradeModuleInfo);
                    translatedOldRootObjects.Add(failsafeChannel);
                }
            }
        }

        private FilePath GetMappingFilePath()
        {
            // The search starts at the Root strategy folder plus the relative data path.
            // SingleOrDefault throws if more than one file matches; no match gives null, which is
            // turned into an InvalidOperationException below.
            var mappingFilePath = FileServiceFacade.FileService.GetFiles(FilePath.CreateFilePath(FileServiceStrategy.Root, XmlFilePath), MappingFileName).SingleOrDefault();

            if (mappingFilePath == null)
            {
                throw new InvalidOperationException("The file Mappings.xml could not be found.");
            }

            return mappingFilePath;
        }

        private Stream GetMappingStream()
        {
            return FileServiceFacade.FileService.ReadFile(this.GetMappingFilePath());
        }

        private IEnumerable<ICoreObject> GetOldModelObjectsOfTypeNotConvertedYet(System.Type objectType)
        {
            return this.GetObjectsNotConvertedYet(Context.ObjectCollector.GetObjectsToUpgrade(objectType));
        }

        private IEnumerable<ICoreObject> GetObjectsNotConvertedYet(IEnumerable<ICoreObject> objects)
        {
            // The Where is lazy, so IsMapped is checked as each object is reached during the
            // caller's loop, not once up front.
            return objects.Where(t => !Context.SplClientModelUpgrade.ObjectMappings.IsMapped(t));
        }
    }
}
