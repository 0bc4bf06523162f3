/*
 * Supplies the project lookups, numbering rules, logging and mode checks that the duplicate
 * resolver asks for, all taken from one controller's VELVOTROInfo. The resolver calls these
 * members during one resolving run: first to collect blocks, then to find free numbers and check
 * occupation, and finally to log or show messages. The test flag is read once at construction,
 * while the Openness check is evaluated on every access.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.Make.DOL.Logging;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DuplicateResolving
{
    class DuplicateResolverServices : DuplicateResolver.IServices
    {
        private readonly VELVOTROInfo m_PlcInfo;

        public DuplicateResolverServices(VELVOTROInfo plcInfo, IParallelMakeLogger parallelMakeLogger)
        {
            m_PlcInfo = plcInfo ?? throw new ArgumentNullException(nameof(plcInfo));
            ParallelMakeLogger = parallelMakeLogger ?? throw new ArgumentNullException(nameof(parallelMakeLogger));
            // Captured once, so the value stays fixed for this instance's lifetime.
            IsUnderTest = WorkingContextExtensionFacade.Instance.IsUnderTest(m_PlcInfo.Services.Get<IWorkingContext>());
        }

        #region Implementation of DuplicateResolver.IServices

        /// <summary>
        /// Collects the user types, code blocks and data blocks linked to the controller target.
        /// DeepCheckTypes is passed so that objects of derived types can also match, and each
        /// object is wrapped in a Data entry that reads its type and number.
        /// </summary>
        public PEList<DuplicateResolver.Data> GetAllObjectsForRenumbering()
        {
            IMetaInfo metaInfo = m_PlcInfo.ControllerTarget.Context.Meta;
            IObjectTypeInfo[] typeList = new[]
            {
                metaInfo.GetObjectType(UserTypeData.TypeId),
                metaInfo.GetObjectType(CodeBlockData.TypeId),
                metaInfo.GetObjectType(DataBlockData.TypeId)
            };

            ICoreObjectCollection blocks = m_PlcInfo.ControllerTarget.GetLinkedObjects(BaseTargetData.SWObjectsBelongingToMe, typeList, GetLinkedObjectsFlags.DeepCheckTypes);
            PEList<DuplicateResolver.Data> blockData = new PEList<DuplicateResolver.Data>(blocks.Count);

            foreach (ICoreObject block in blocks)
            {
                DuplicateResolver.Data data = new DuplicateResolver.Data(block);
                blockData.Add(data);
            }

            return blockData;
        }

        public IList<IIECPLObject> FindBlocksByAddress(BlockClass blockClass, int blockNumber)
        {
            return m_PlcInfo.Lookup.FindBlocksByAddress(blockClass, blockNumber);
        }

        public int GetNextFreeNumber(IIECPLObject block, int startingNumber)
        {
            return DetermineFreeNumber(block, startingNumber);
        }

        /// <summary>
        /// Takes the factory's next free number. For library blocks, a number inside the library's
        /// reserved section is skipped: the search steps upward past reserved numbers and numbers
        /// already in use. Past the configured maximum it wraps to the minimum. For example, with
        /// reserved numbers {100, 101} and the factory returning 100, 101 is skipped and 102 is
        /// returned if no block uses it.
        /// </summary>
        private int DetermineFreeNumber(IIECPLObject block, int startingWithNumber)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            VELVOTROInfo plcInfo = block.PLC;
            int freeNumber = plcInfo.Factory.GetNextFreeBlockNumber(block.Blocktype, startingWithNumber, block.Subtype);
            if (block.Kind != BlockKind.LibraryBlock)
            {
                return freeNumber;
            }

            //Consider reserved-section in source-libraries (beside the legacy configured numbers).
            ICollection<int> libReservedSection = plcInfo.PlcLibrary.Meta.GetReservedLibBlockNumbers(block.Blocktype);
            if (libReservedSection.Contains(freeNumber))
            {
                IBlockLookup lookup = plcInfo.Lookup;
                MDDMinMax minMax = plcInfo.MDD.EditAttributes.GetBlockNumberRange(block.Blocktype);
                while (true)
                {
                    freeNumber++;
                    if (!libReservedSection.Contains(freeNumber))
                    {
                        if (minMax.MaxValue < freeNumber)
                        {
                            // Set one below the minimum, so the next increment tests MinValue
                            // itself.
                            freeNumber = minMax.MinValue - 1;
                        }
                        else
                        {
                            List<IIECPLObject> check = lookup.FindBlocksByAddress(block.Blocktype, freeNumber);
                            if (check.Count == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return freeNumber;
        }

        /// <summary>
        /// Whether the controller's automatic numbering setting applies to this block decides if
        /// the resolver may renumber it.
        /// </summary>
        public bool IsAutoRenumberingSupported(ICoreObject block)
        {
            return AutoNumberUtil.GetAutoNumber(m_PlcInfo, block);
        }

        public IParallelMakeLogger ParallelMakeLogger { get; }
        /// <summary>
        /// Logs the general duplicate-address error once, with a navigator to the controller
        /// target. The returned cell serves as the parent for each per-duplicate line.
        /// </summary>
        public IMessageCell LogUnresolvedDuplicatesTitle()
        {
            var generalErrorParameters = new NameObjectCollection
            {
                {"Duplicates", m_PlcInfo.ControllerTarget}
            };

            var locationNavigator = new GenericLocationNavigator("IECPL.XRefDependencyStructureCommand", m_PlcInfo.ControllerTarget, null, generalErrorParameters);

            MessageCellParameters parameters = new MessageCellParameters(locationNavigator, generalErrorParameters);
            return ParallelMakeLogger.LogGeneralError("FeedbackBlocklogic", "BL_DOWNLOAD_DUPLICATE_ADDRESS", parameters);
        }

        public string PlcName => m_PlcInfo.Name;
        public bool IsUnderTest { get; }

        /// <summary>
        /// Evaluated on every access; when true, the resolver skips the reinitialisation dialog.
        /// </summary>
        public bool IsOpennessModeActive => OpnsStaticHelper.IsOpennessModeActive(m_PlcInfo.Services.Get<IWorkingContext>());

        #endregion
    }
}
