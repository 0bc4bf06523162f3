/*
 * Builds the list of ValueSupplyInfo entries for system-call wiring, each pairing an instance data
 * block with the member suppliers that will later fill its values. For every runtime group it adds
 * entries for the control D, control 1 and control 2 instances, plus safety mode blocks when the
 * CPU settings allow disabling safety mode. Then, across all trees, it adds entries for called
 * local and virtual CPU communication instances, for communication instances and for F-module
 * driver instances. The supplier sets come from the injected factory, which the base class holds
 * together with a helper that builds one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.PLCProgram;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages
{
    /// <summary>
    /// Holds the supplier factory and the helper that pairs a data block with the suppliers for
    /// that block.
    /// </summary>
    class FrameBlockCallWiringValuesSupplyBase
    {
        protected ISystemCallWiringFactory CallWiringFactory { get; }

        protected FrameBlockCallWiringValuesSupplyBase(ISystemCallWiringFactory callWiringFactory)
        {
            CallWiringFactory = callWiringFactory ?? throw new ArgumentNullException(nameof(callWiringFactory));
        }

        protected ValueSupplyInfo CreateValueSupplyInfo(IFDataBlock dataBlock, ICollection<IValueDbMemberSupplierBase> valueDbMemberSuppliers)
        {
            var supplyInfo = ValueSupplyInfo.CreateNew();
            supplyInfo.DataBlock = dataBlock;
            supplyInfo.ValueDbMemberSuppliers = valueDbMemberSuppliers;
            return supplyInfo;
        }
    }

    class SystemCallWiringValuesSupply : FrameBlockCallWiringValuesSupplyBase, ICallValueSupply
    {
        public SystemCallWiringValuesSupply(ISystemCallWiringFactory callWiringFactory) : base(callWiringFactory)
        {
        }

        public ICollection<ValueSupplyInfo> GetValuesDbSupplyInfos(IEnumerable<IPlainTree> trees)
        {
            var supplyInfos = new System.Collections.ObjectModel.Collection<ValueSupplyInfo>();
            // The trees are enumerated four times below, so a non-list sequence is materialised
            // once to avoid repeating its work.
            trees = trees as IList<IPlainTree> ?? trees.ToList();
            foreach (var rtg in trees.Select(t => t.Runtimegroup))
            {
                // All runtime-group entries come first, in the order D, 1, 2 and then safety mode,
                // followed by the tree-level groups.
                supplyInfos.Add(ControlDSupply(rtg));
                supplyInfos.Add(Control1Supply(rtg));
                supplyInfos.Add(Control2Supply(rtg));
                AddDisabledSafetyModeSupportSuppliers(rtg, supplyInfos);
            }

            AddCpuComBlockValueSuppliers(trees, supplyInfos);
            AddComCoverValueSuppliers(trees, supplyInfos);
            AddXpDriverCoverValueSuppliers(trees, supplyInfos);
            return supplyInfos;
        }

        private void AddDisabledSafetyModeSupportSuppliers(IFRuntimegroup rtg, System.Collections.ObjectModel.Collection<ValueSupplyInfo> supplyInfos)
        {
            // Nothing is added unless the settings exist and safety mode can be disabled. Timeout
            // support then selects the CtrlSm entry and its absence selects the SystemAckOp
            // entries, each only when that instance exists.
            if (rtg.FCpu.HasFProgramSettings && rtg.FCpu.FProgramSettings.SafetyModeCanBeDisabled)
            {
                if (rtg.FCpu.FProgramSettings.DisabledSafetyModeTimeoutSupported)
                {
                    if (rtg.FrameLogicBlocks.HasCtrlSmInstance)
                    {
                        supplyInfos.AddRange(CtrlSmSupply(rtg));
                    }
                }
                else
                {
                    if (rtg.FrameLogicBlocks.HasSystemAckOpInstance)
                    {
                        supplyInfos.AddRange(SystemAckOpSupply(rtg));
                    }
                }
            }
        }

        private ValueSupplyInfo ControlDSupply(IFRuntimegroup rtg)
        {
            // With an empty supplier list the base traversal pairs no source, so the control D
            // entry is listed but no value is written for it.
            return CreateValueSupplyInfo(rtg.ControlBlocks.ControlDInstance, new List<IValueDbMemberSupplierBase>());
        }
        
        private ValueSupplyInfo Control1Supply(IFRuntimegroup rtg)
        {
            return CreateValueSupplyInfo(rtg.ControlBlocks.Control1Instance, CallWiringFactory.GetValueDbMemberSuppliersControl1Coded());
        }

        private ValueSupplyInfo Control2Supply(IFRuntimegroup rtg)
        {
            return CreateValueSupplyInfo(rtg.ControlBlocks.Control2Instance, CallWiringFactory.GetValueDbMemberSuppliersControl2Plain());
        }

        /// <summary>
        /// Yields two entries: the plain SystemAckOp instance, and the data block of its coded
        /// counterpart reached through the plain block extension, each with its own supplier set.
        /// </summary>
        private IEnumerable<ValueSupplyInfo> SystemAckOpSupply(IFRuntimegroup rtg)
        {
            yield return CreateValueSupplierInfo(rtg.FrameLogicBlocks.SystemAckOpInstance, CallWiringFactory.GetValueDbMemberSuppliersForSystemAckOp());
            yield return CreateValueSupplierInfo(rtg.FrameLogicBlocks.SystemAckOpInstance.GetFBlockExtension<IFPlainBlock>().CodedBlock.GetFBlock<IFDataBlock>(), CallWiringFactory.GetValueDbMemberSuppliersForSystemAckOpCoded());
        }

        private IEnumerable<ValueSupplyInfo> CtrlSmSupply(IFRuntimegroup rtg)
        {
            yield return CreateValueSupplierInfo(rtg.FrameLogicBlocks.CtrlSmInstance, CallWiringFactory.GetValueDbMemberSuppliersForCtrlSm());
        }

        /// <summary>
        /// Builds an entry in the same shape as CreateValueSupplyInfo in the base class.
        /// </summary>
        private ValueSupplyInfo CreateValueSupplierInfo(IFDataBlock dataBlock, ICollection<IValueDbMemberSupplierBase> valueDbMemberSuppliers)
        {
            var supplyInfo = ValueSupplyInfo.CreateNew();
            supplyInfo.DataBlock = dataBlock;
            supplyInfo.ValueDbMemberSuppliers = valueDbMemberSuppliers;
            return supplyInfo;
        }

        private void AddCpuComBlockValueSuppliers(IEnumerable<IPlainTree> trees, System.Collections.ObjectModel.Collection<ValueSupplyInfo> supplyInfos)
        {
            foreach (var plainTree in trees)
            {
                // Each tree is scanned twice, once for local and once for virtual CPU
                // communication blocks.
                AddCpuComBlockValueSuppliers(plainTree, BlockName.FCPULocal, supplyInfos);
                AddCpuComBlockValueSuppliers(plainTree, BlockName.FCPUVirtual, supplyInfos);
            }
        }

        private void AddCpuComBlockValueSuppliers(IPlainTree plainTree, BlockName blockName, System.Collections.ObjectModel.Collection<ValueSupplyInfo> supplyInfos)
        {
            foreach (var instanceDataBlock in plainTree.GetAllInstanceDbs().Where(t => t.FBlockExtension.BlockName == blockName))
            {
                // Only instance data blocks that the tree actually calls get an entry, and the
                // factory is asked for suppliers for each one with the tree passed in.
                if (plainTree.IsCalledIdb(instanceDataBlock))
                {
                    supplyInfos.Add(CreateValueSupplyInfo(instanceDataBlock, CallWiringFactory.GetValueDbMemberSuppliersCpuCommBlock(plainTree)));
                }
            }
        }

        private void AddComCoverValueSuppliers(IEnumerable<IPlainTree> trees, System.Collections.ObjectModel.Collection<ValueSupplyInfo> supplyInfos)
        {
            foreach (var plainTree in trees)
            {
                foreach (var communication in plainTree.UsedFCommunications)
                {
                    // The instance's block is cast directly to IFDataBlock, which throws if it is
                    // some other block type.
                    var supplyInfo = CreateValueSupplyInfo((IFDataBlock)communication.Instance.FBlock, CallWiringFactory.GetValueDbMemberSuppliersForCommunicationCovers(plainTree));
                    supplyInfos.Add(supplyInfo);
                }
            }
        }

        private void AddXpDriverCoverValueSuppliers(IEnumerable<IPlainTree> trees, System.Collections.ObjectModel.Collection<ValueSupplyInfo> supplyInfos)
        {
            foreach (var plainTree in trees)
            {
                foreach (var usedFModule in plainTree.UsedFModules)
                {
                    // A module that is both input and output gets two entries, first its cover
                    // shadow instance and then its own instance data block; any other module gets
                    // one.
                    if (usedFModule.FModule.IsInput && usedFModule.FModule.IsOutput)
                    {
                        var coverInstance = usedFModule.FModule.GetDriverConceptModule<ICoverModule>().ShadowInstance;
                        supplyInfos.Add(CreateValueSupplyInfo(coverInstance.Block, CallWiringFactory.GetValueDbMemberSuppliersXpDriverCovers()));
                    }

                    // Every used F-module adds its instance data block with the same driver cover
                    // suppliers, whatever its direction.
                    supplyInfos.Add(CreateValueSupplyInfo(usedFModule.FModule.Idb, CallWiringFactory.GetValueDbMemberSuppliersXpDriverCovers()));
                }
            }
        }
    }
}
