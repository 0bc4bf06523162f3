/*
 * Hooks failsafe handling into master copy creation. It rejects selections that copy
 * know-how-protected plus blocks which have instance data block references or call plain source
 * blocks. It also adds the safety package container to any master copy holding failsafe content.
 * OnPostAttach registers the needed services and builds the failsafe determiner, so it must run
 * before GetAdditionalPackageContainers, which uses that determiner. Reject wraps the selected
 * core objects as failsafe objects and runs the two checks. It logs the offending block names to
 * the feedback service and returns a rationale listing every selected object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interfaces;
using CoreObjectExtensions = global::Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;

namespace Siemens.Welrator.Safety.Tia.Library.MasterCopy
{
    internal class MasterCopyProcessHandler : AbstractDlc, IMasterCopyPostProcessSupport, IRejectMasterCopyByObjectSupport
    {
        #region Fields

        /// <summary>
        /// Built in OnPostAttach from the classifier and the failsafe object factory; it is null
        /// before that.
        /// </summary>
        private MasterCopyFailsafeDeterminer m_MasterCopyFailsafeDeterminer;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Both properties resolve their service on every access instead of caching it.
        /// </summary>
        private IClassifier Classifier
        {
            get { return Resolve<IClassifier>(); }
        }

        private IFeedbackService FeedbackService
        {
            get { return Resolve<IFeedbackService>(); }
        }
        #endregion Properties

        #region ctor

        /// <summary>
        /// Takes no dependencies; services come from the registrations made in OnPostAttach.
        /// </summary>
        private MasterCopyProcessHandler()
        {
        }

        #endregion ctor

        #region IMasterCopyPostProcessSupport Members
        /// <summary>
        /// Executes post-processing on the given master copy contents.
        /// </summary>
        /// <param name="masterCopyContents">The object contained in the master copy</param>
        public void PostProcessContents(IEnumerable<object> masterCopyContents)
        {
            //No need to process skip
        }

        /// <summary>
        /// Provides the additional package containers referenced during the master copy creation
        /// </summary>
        /// <param name="masterCopy">Master copy with content.</param>
        /// <param name="currentPackageContainers">Current generated package containers
        ///                                        before this service is called. Shouldn't be null and may be empty.</param>
        /// <returns>List of additional package containers.They are added to the managed
        /// objects referenced by the master copy. The list may be empty or null.</returns>
        public IEnumerable<IPackageContainer> GetAdditionalPackageContainers(IMasterCopy masterCopy,
            IEnumerable<IPackageContainer> currentPackageContainers)
        {
            if (masterCopy == null)
                throw new ArgumentNullException("masterCopy");

            // The result is never null; it is empty when the master copy holds no failsafe
            // content.
            List<IPackageContainer> additionalPackageContainers = new List<IPackageContainer>();

            if (IsOrContainsFailsafeItems(masterCopy))
            {
                // Example: a master copy containing one failsafe block returns a one-item list
                // holding the safety package container.
                var safetyPackage = Resolve<IFailsafeReleaseManagementService>().GetSafetyPackageContainer();
                additionalPackageContainers.Add(safetyPackage);
            }

            return additionalPackageContainers;
        }
        #endregion IMasterCopyPostProcessSupport Members

        #region AbstractDlc
        protected override void OnPostAttach()
        {
            // Each registration binds a service interface to an identifier from Dlcs, which the
            // Resolve calls in this class depend on.
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IFeedbackService>(Dlcs.FeedbackService);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);

            m_MasterCopyFailsafeDeterminer = new MasterCopyFailsafeDeterminer(Classifier, Resolve<IFailsafeObjectFactory>());
        }
        #endregion AbstractDlc

        #region Private member functions
        public bool Reject(IEnumerable<object> sourceObjects, out MultilingualText rejectionRationale)
        {
            // Objects that are not core objects, or that cannot be wrapped as failsafe objects,
            // drop out here and are ignored by both checks.
            IList<IFObject> fObjects = GetFObjects(sourceObjects);

            // check for copy and/or group of copies of KHP blocks with IDB calls
            bool ignoreKhpBlockCopy = Resolve<IFailsafeDevSetting>()
                .IsDeveloperSettingActive(DevelopmentSettings.IGNORE_KHP_BLOCK_COPY_RESTRICTION);

            // The developer setting skips only the instance data block check. If that check
            // rejects, || stops and the second check does not run, so only one feedback message is
            // logged.
            if ((!ignoreKhpBlockCopy && CheckIfPasteOfKhpBlocksWithIdbs(fObjects)) ||
                // check the selected code blocks (plus Blocks) and on instance calls to KHP Blocks without folder
                CheckCreationOfMasterCopyWithKhpBlockDependencies(fObjects))
            {
                // The rationale lists every selected object by name, not only the offending
                // blocks.
                rejectionRationale = CreateResourceBased(sourceObjects.Select(GetId));
                return true;
            }

            rejectionRationale = null;
            return false;
        }

        private bool CheckIfPasteOfKhpBlocksWithIdbs(IEnumerable<IFObject> fObjects)
        {
            // The HashSet removes duplicate names so that each block appears once in the message.
            var khpBlocksNameWithCallsVia = new HashSet<string>(fObjects
                .Where(IsFKhpBlockUsingIdbReferences)
                .Cast<IFCodeBlock>()
                .ToList()
                .Select(fBlock => fBlock.Name)
            );

            if (khpBlocksNameWithCallsVia.Any())
            {
                // The Any test above guarantees that Aggregate has at least one item. Example:
                // blocks A and B produce "'A', 'B'".
                FeedbackService.DefaultContext.Log("FeedbackSafetyTia",
                    "S7F_ERROR_CREATING_MASTER_COPY_FOR_KHP_BLOCKS_WITH_CALLS_WITHOUT_FOLDER",
                    DisplayStrategy.ApplicationShell,
                    new MessageCellParameters(null, khpBlocksNameWithCallsVia.Select(t => "'" + t + "'")
                        .Aggregate((x, y) => x + ", " + y)));
                return true;
            }

            return false;
        }

        private bool IsFKhpBlockUsingIdbReferences(IFObject fObject)
        {
            var fCodeBlock = fObject as IFCodeBlock;
            if (fCodeBlock != null && IsFKhpCodeBlock(fCodeBlock))
            {
                List<IFInstanceDataBlock> idbs =
                    fCodeBlock.UsedReferences(BlockReferenceType.Blocks)
                        .OfType<IFDataBlockReference>()
                        .Where(t => t.HasDataBlock && t.DataBlock is IFInstanceDataBlock)
                        .Select(t => (IFInstanceDataBlock) t.DataBlock).ToList();

                // When there are no valid instance data block references, invalid references that
                // still point to an instance data block also count.
                if (!idbs.Any())
                {
                    return fCodeBlock.InvalidBlockReferences.OfType<IFDataBlockReference>().Any(
                        t => t.HasDataBlock && t.DataBlock is IFInstanceDataBlock);
                }

                return true;
            }
            return false;
        }

        private bool IsFKhpCodeBlock(IFCodeBlock fCodeBlock)
        {
            // HasBlockExtension is tested before FBlockExtension is read, since && stops at the
            // first false.
            return fCodeBlock.IsPlusBlock && fCodeBlock.HasBlockExtension &&
                   fCodeBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected;
        }

        private bool CheckCreationOfMasterCopyWithKhpBlockDependencies(IEnumerable<IFObject> fObjects)
        {
            // Only code blocks are checked; other failsafe objects are skipped.
            IEnumerable<IFCodeBlock> selectedCodeBlocks = fObjects.OfType<IFCodeBlock>().ToList();
            var khpBlocksWithUserCalls =
                GetKhpBlocksWithUserCalls(selectedCodeBlocks).ToList();

            if (khpBlocksWithUserCalls.Any())
            {
                // Logs the same message key as the instance data block check, with each offending
                // name quoted and joined by ", ".
                FeedbackService.DefaultContext.Log("FeedbackSafetyTia",
                    "S7F_ERROR_CREATING_MASTER_COPY_FOR_KHP_BLOCKS_WITH_CALLS_WITHOUT_FOLDER",
                    DisplayStrategy.ApplicationShell,
                    new MessageCellParameters(null, khpBlocksWithUserCalls.Select(t => "'" + t.Name + "'")
                        .Aggregate((x, y) => x + ", " + y)));
                return true;
            }
            return false;
        }

        private IEnumerable<IFCodeBlock> GetKhpBlocksWithUserCalls(IEnumerable<IFCodeBlock> selectedCodeBlocks)
        {
            // A protected plus block is rejected when it calls a code block whose extension is a
            // plain source block. As in IsFKhpCodeBlock, HasBlockExtension is checked first.
            return selectedCodeBlocks.Where(
                t => t.IsPlusBlock && t.HasBlockExtension && t.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected && t.UsedReferences(
                         BlockReferenceType.Blocks)
                     .OfType<IFCodeBlockReference>()
                     .Any(r => r.HasCodeBlock && r.CodeBlock.FBlockExtension is IFPlainSourceBlock));
        }

        private bool IsOrContainsFailsafeItems(IMasterCopy masterCopy)
        {
            // Decides from the master copy's core object content whether the safety package is
            // required.
            return m_MasterCopyFailsafeDeterminer.ContainsFailsafeObject(masterCopy.GetCoreObjectContent());
        }

        private static MultilingualText CreateResourceBased(IEnumerable<string> sourceObjectTypes)
        {
            // Names are joined with a bare comma and passed as the parameter of the rejection
            // resource text.
            return MultilingualTextFactory.CreateResourceBased(
                "S7F_ERROR_COPY_OF_KHP_BLOCK_WITH_INSTANCE_CALLS",
                Dlcs.SafetyTiaDllName, "Siemens.Simatic.Safety.Tia.FailsafeUserFeedback",
                (MultilingualText)string.Join(",", sourceObjectTypes));
        }

        private IList<IFObject> GetFObjects(IEnumerable<object> masterCopyType)
        {
            List<IFObject> fObjects = new List<IFObject>();
            foreach (object obj in masterCopyType)
            {
                ICoreObject coreObject = obj as ICoreObject;
                IFObject fObject;

                // When TryCreate returns false, the object is skipped instead of failing the whole
                // check.
                if (coreObject != null && FailsafeObjectFactory.TryCreate(coreObject, out fObject))
                {
                    fObjects.Add(fObject);
                }
            }
            return fObjects;
        }

        private string GetId(object arg)
        {
            ICoreObject coreObject = arg as ICoreObject;
            if (coreObject != null)
                return CoreObjectExtensions.GetName(coreObject);
            
            return arg.ToString();
        }
        #endregion Private member functions
    }
}
