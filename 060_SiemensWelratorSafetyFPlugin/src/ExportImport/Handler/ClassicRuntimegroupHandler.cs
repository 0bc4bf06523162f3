/*
 * Exports and imports one F-runtime group on a Classic CPU, on top of RuntimegroupHandlerBase. On
 * export it adds the safety main caller's Rid and block type, the maximum cycle time and, only
 * when the group has a communication block, that block's Rid. On import it creates the group with
 * one command built from the interrupt, main-safety and IDB elements. It then treats the last
 * group in the failsafe program's list as the new one, sets its maximum cycle time and, if a
 * DataBlock Rid was exported, adds the communication block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Utilities.Commands;

namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class ClassicRuntimegroupHandler : RuntimegroupHandlerBase
    {
        /// <summary>
        /// Each tuple pairs an XML element name with its value. Because the method yields lazily,
        /// properties are read only while the caller enumerates, so CommunicationBlock is never
        /// read when either check below fails.
        /// </summary>
        protected override IEnumerable<Tuple<string, object>> GetAdditionalExportArguments(IFRuntimegroup fRuntimegroup)
        {
            yield return new Tuple<string, object>("IBlockInterrupt", fRuntimegroup.MainBlocks.SafetyMainCaller.Rid);
            yield return new Tuple<string, object>("BlockTypeInterrupt", fRuntimegroup.MainBlocks.SafetyMainCaller.BlockType);
            yield return new Tuple<string, object>("CycleTime", fRuntimegroup.MaximumCycletime);

            // DataBlock is one of the base class's optional names, so an export without it still
            // imports.
            if (fRuntimegroup.HasCommunication && fRuntimegroup.Communication.HasCommunicationBlock)
            {
                yield return new Tuple<string, object>("DataBlock", fRuntimegroup.Communication.CommunicationBlock.FBlock.Rid);
            }
        }

        protected override void OnImportRuntimegroup(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor,
            XElement runtimegroupElement)
        {
            // Required elements that are missing make GetElementValue throw
            // InvalidOperationException before the command runs. IBlockIDB, NameIDB and NumberIDB
            // are optional: a missing one gives a null name, and Convert.ToInt32/ToUInt32 turn
            // null into 0. Non-numeric text makes Convert throw FormatException.
            RuntimegroupCommandExecution.ExecuteCreateClassicRuntimegroup(commandProcessor, cpu,
                GetElementValue(runtimegroupElement, "RuntimegroupName"),
                GetElementValue(runtimegroupElement, "NameInterrupt"),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "NumberInterrupt")),
                GetBlockType(runtimegroupElement, "BlockTypeInterrupt"),
                GetBlockFor<IOfflineBlockBase>(Convert.ToUInt32(GetElementValue(runtimegroupElement, "IBlockInterrupt")), fCpu),
                GetElementValue(runtimegroupElement, "NameMainSafety"),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "NumberMainSafety")),
                GetBlockType(runtimegroupElement, "BlockTypeMainSafety"),
                GetBlockFor<IOfflineBlockBase>(Convert.ToUInt32(GetElementValue(runtimegroupElement, "IBlockMainSafety")), fCpu),
                GetElementValue(runtimegroupElement, "NameIDB"),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "NumberIDB")),
                GetBlockFor<IOfflineBlockBase>(Convert.ToUInt32(GetElementValue(runtimegroupElement, "IBlockIDB")), fCpu));

            // Runtimegroups.Last() is taken to be the group the create command just added, so this
            // step and the next depend on that command appending at the end of the list.
            RuntimegroupCommandExecution.ExecuteChangeRuntimegroupMaxCycleTime(commandProcessor, fCpu.FailsafeProgram.Runtimegroups.Last(),
                Convert.ToInt32(GetElementValue(runtimegroupElement, "CycleTime")));
            ExecuteCreateCommunicationBlock(commandProcessor, runtimegroupElement, fCpu.FailsafeProgram.Runtimegroups.Last());
        }

        private void ExecuteCreateCommunicationBlock(ICommandProcessor commandProcessor, XElement runtimegroupElement,
            IFRuntimegroup runtimegroup)
        {
            // This is null when the element is absent; an empty element also skips adding the
            // block.
            string dataBlockRid = GetElementValue(runtimegroupElement, "DataBlock");

            if (!string.IsNullOrEmpty(dataBlockRid))
            {
                // The Rid is resolved against the group's own CPU, the same CPU the group was
                // created on.
                RuntimegroupCommandExecution.ExecuteAddCommunicationBlock(commandProcessor, runtimegroup,
                    GetBlockFor<IOfflineBlockBase>(Convert.ToUInt32(dataBlockRid), runtimegroup.FCpu));
            }
        }
    }
}
