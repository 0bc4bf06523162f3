/*
 * Exports and imports one F-runtime group on a Plus CPU, whose safety main caller is handled as a
 * fail-safe organisation block. Export adds the caller's Rid, OB subtype, phase shift, priority
 * and cycle time, and the group's warning and maximum cycle times and SysAckOpAckId. If a matching
 * global F-I/O status block is found, it also adds that block's hardware signature data and Rid.
 * Import first deletes any F-block still holding the exported caller Rid, creates the group by
 * command and takes it from the command result. It then sets SysAckOpAckId, the cycle time limits
 * and the status block data on that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Compiler.Plus.CodeTemplates;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Utilities.Commands;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class PlusRuntimegroupHandler : RuntimegroupHandlerBase
    {
        protected override IEnumerable<Tuple<string, object>> GetAdditionalExportArguments(IFRuntimegroup fRuntimegroup)
        {
            // the Rid and Subtype belong to the SafetyMainCaller
            yield return new Tuple<string, object>("ArgumentFobNumber", fRuntimegroup.MainBlocks.SafetyMainCaller.Rid);
            // The casts throw InvalidCastException if the caller is not an IFOrganisationBlock.
            yield return new Tuple<string, object>("OBSubType", ((IFOrganisationBlock)fRuntimegroup.MainBlocks.SafetyMainCaller).Subtype);
            yield return new Tuple<string, object>("PhaseShift", ((IFOrganisationBlock)fRuntimegroup.MainBlocks.SafetyMainCaller).Phaseshift);
            yield return new Tuple<string, object>("Priority", ((IFOrganisationBlock)fRuntimegroup.MainBlocks.SafetyMainCaller).Priority);
            // This is the OB's own cycle time, which import passes to the create command; the
            // group's limits follow as separate elements and are set by separate commands.
            yield return new Tuple<string, object>("CycleTime", ((IFOrganisationBlock)fRuntimegroup.MainBlocks.SafetyMainCaller).CycleTime);

            yield return new Tuple<string, object>("WarnCycleTime", fRuntimegroup.WarningCycletime);
            yield return new Tuple<string, object>("MaxCycleTime", fRuntimegroup.MaximumCycletime);

            // SysAckOpAckId is an optional name, so import copes with files that lack it.
            yield return new Tuple<string, object>(SysAckOpAckIdName, fRuntimegroup.SysAckOpAckId);

            // This yields either no elements or all three status-block elements, never part of the
            // set.
            foreach (var tuple in GetGlobalFIOStatusBlockForRuntimeGroup(fRuntimegroup))
            {
                yield return tuple;
            }
        }

        protected override void OnImportRuntimegroup(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor,
            XElement runtimegroupElement)
        {
            // ArgumentFobNumber is required. Any F-block with that Rid is deleted before creation;
            // if GetBlockFor finds none, nothing is deleted.
            TryDeleteBlockFor(fCpu, Convert.ToUInt32(GetElementValue(runtimegroupElement, "ArgumentFobNumber")));

            // The pre- and postprocessor values are read with exceptionIfNotAvailable false, and
            // the IDB values are optional names. A missing one therefore gives a null name, and a
            // missing number becomes 0 through Convert.ToInt32(null).
            var createRuntiemgroupCommandResult = RuntimegroupCommandExecution.ExecuteCreatePlusRuntimegroup(
                commandProcessor, cpu,
                GetElementValue(runtimegroupElement, "RuntimegroupName"),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "CycleTime")),
                GetElementValue(runtimegroupElement, "NameInterrupt"),
                GetElementValue(runtimegroupElement, "NameMainSafety"),
                GetElementValue(runtimegroupElement, "NamePreProcessor", false),
                GetElementValue(runtimegroupElement, "NamePostProcessor", false),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "NumberInterrupt")),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "NumberMainSafety")),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "NumberPreProcessor", false)),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "NumberPostProcessor", false)),
                GetBlockType(runtimegroupElement, "BlockTypeMainSafety"),
                GetBlockFor<IOfflineBlockBase>(Convert.ToUInt32(GetElementValue(runtimegroupElement, "IBlockMainSafety")), fCpu),
                GetBlockFor<IOfflineBlockBase>(Convert.ToUInt32(GetElementValue(runtimegroupElement, "IBlockIDB")), fCpu),
                GetElementValue(runtimegroupElement, "NameIDB"),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "NumberIDB")),
                null,
                // The caller is a fail-safe OB, as the F-runtime group dialog of a Plus CPU passes it (074 PlusRuntimegroupView).
                BlockClass.FOB,
                GetElementValue(runtimegroupElement, "OBSubType"),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "PhaseShift")),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "Priority")));

            // The group comes from the command result rather than the CPU's list; a return value
            // of another type throws InvalidCastException.
            var fRuntimegroup = (IFRuntimegroup)createRuntiemgroupCommandResult.CommandResult.ReturnValue;

            string sysAckOpAckId = GetElementValue(runtimegroupElement, SysAckOpAckIdName);
            // SysAckOpAckId is assigned directly rather than through a command, and only when the
            // element has text, so otherwise the value from creation stays.
            if (!string.IsNullOrEmpty(sysAckOpAckId))
            {
                fRuntimegroup.SysAckOpAckId = Convert.ToInt32(sysAckOpAckId);
            }

            ExecuteWarnAndMaxCycleTime(commandProcessor, runtimegroupElement, fRuntimegroup);
            ExecuteGlobalFIOStatusBlock(runtimegroupElement, fRuntimegroup);
        }

        private void ExecuteWarnAndMaxCycleTime(ICommandProcessor commandProcessor, XElement runtimegroupElement,
            IFRuntimegroup fRuntimegroup)
        {
            string warnCycleTime = GetElementValue(runtimegroupElement, "WarnCycleTime");
            string maxCycleTime = GetElementValue(runtimegroupElement, "MaxCycleTime");

            // Both limits are changed only when both elements have text, and the maximum is
            // applied before the warning time.
            if (!string.IsNullOrEmpty(warnCycleTime) && !string.IsNullOrEmpty(maxCycleTime))
            {
                RuntimegroupCommandExecution.ExecuteChangeRuntimegroupMaxCycleTime(commandProcessor, fRuntimegroup,
                    Convert.ToInt32(maxCycleTime));
                RuntimegroupCommandExecution.ExecuteChangeRuntimegroupWarnCycleTime(commandProcessor, fRuntimegroup,
                    Convert.ToInt32(warnCycleTime));
            }
        }

        private void ExecuteGlobalFIOStatusBlock(XElement runtimegroupElement, IFRuntimegroup fRuntimegroup)
        {
            // The element is optional; when it is absent, Convert.ToUInt32(null) gives 0 and the
            // whole status-block step is skipped.
            var globalFIOStatusBlockRid = Convert.ToUInt32(GetElementValue(runtimegroupElement, GlobalFIOStatusBlockRidElement));
            if (globalFIOStatusBlockRid > 0)
            {
                var globalFIOStatusBlock = GetBlockFor<IGlobalFIOStatusBlock>(globalFIOStatusBlockRid, fRuntimegroup.FCpu);
                // If no status block with that Rid exists on the CPU, the step ends without error
                // and the signature values are not applied.
                if (globalFIOStatusBlock == null)
                {
                    return;
                }
                var fioStatusBlockCoreObject = globalFIOStatusBlock.ExtractEncapsulatedCoreObject();

                // Creates the status-block info on the block's core object and links it back to
                // that same core object.
                GlobalFIOStatusBlockInfo.CreateInstance(fioStatusBlockCoreObject.Context, fioStatusBlockCoreObject)
                    .AddLink(GlobalFIOStatusBlockInfo.GlobalFIOStatusBlockToCodeBlock, fioStatusBlockCoreObject);

                // Both signature elements are optional names, so a missing one sets 0, or enum
                // value 0 for the type.
                globalFIOStatusBlock.HardwareSignatureDuringGeneration = Convert.ToUInt32(GetElementValue(runtimegroupElement,
                    HardwareSignatureDuringGenerationElement));
                globalFIOStatusBlock.HardwareSignatureType = (HardwareSignatureTypes)Convert.ToInt32(GetElementValue(runtimegroupElement,
                    HardwareSignatureTypeElement));

                // By this point the signature values are already set, so an exception here leaves
                // them changed while the fail-safe flag stays unset.
                var failSafe = fioStatusBlockCoreObject.GetAttributeSet<IFailSafe>();
                if (failSafe == null)
                {
                    throw new InvalidOperationException("The IFailSafe attribute could not be retrieved!");
                }
                failSafe.HasFailsafeIntent = true;
            }
        }

        /// <summary>
        /// Only an IFBlock with this Rid is looked up, and the null-conditional call skips deletion
        /// when there is none.
        /// </summary>
        private void TryDeleteBlockFor(IFCpu fCpu, uint rid)
        {
            var block = GetBlockFor<IFBlock>(rid, fCpu);
            block?.Delete();
        }

        private IEnumerable<Tuple<string, object>> GetGlobalFIOStatusBlockForRuntimeGroup(IFRuntimegroup fRuntimegroup)
        {
            // Only a block of the class and language the status block is created with whose name matches the generated
            // status block name for this group counts; when none is found, none of the three elements is written.
            var globalFIOStatusBlock = fRuntimegroup.FCpu.GetAllBlocks().OfType<IGlobalFIOStatusBlock>().FirstOrDefault(t =>
                    t.BlockName == CodeBlockTemplateGenerator.GetFIOStatusBlockName(fRuntimegroup) &&
                    global::Siemens.Welrator.Safety.Tia.LoadService.OnlineFioStatusBlockRegenerationData.IsPotentialGlobalFioStatusBlock(t.Language, t.BlockType));
            // The name is compared with the generated name for this group, so a status block under
            // any other name is not exported.
            if (globalFIOStatusBlock != null)
            {
                yield return new Tuple<string, object>(HardwareSignatureDuringGenerationElement, globalFIOStatusBlock.HardwareSignatureDuringGeneration);
                yield return new Tuple<string, object>(HardwareSignatureTypeElement, (int)globalFIOStatusBlock.HardwareSignatureType);
                yield return new Tuple<string, object>(GlobalFIOStatusBlockRidElement, globalFIOStatusBlock.Rid);
            }
        }
    }
}
