/*
 * Recreates each online runtime group in the offline program by issuing one
 * "S7FP.CreateRuntimegroup" command per group. Each command carries the group's FOB name, cycle
 * time, phase shift, priority and main safety block. The main block is found by name among all
 * F-blocks and passed as its business-logic block; when it is a function block, its instance data
 * block is passed too. Groups are created in the online enumeration order. The first command that
 * does not return Ok ends the loop with false, and groups created before it remain.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Provides functionality to regenerate the runtimegroups.
    /// </summary>
    internal class RuntimegroupRegenerator : IDataRegenerator
    {
        private readonly IFCpu m_FCpu;
        private readonly IEnumerable<IFBlock> m_AllFBlocks;
        private readonly IEnumerable<IFailsafeRuntimeGroup> m_OnlineRuntimegroups;
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly IIecplUtilitiesWrapper m_IecplUtilitiesWrapper;

        public RuntimegroupRegenerator(IOnlineRegenerationData onlineRegenerationData, ICommandProcessor commandProcessor)
        {
            m_FCpu = onlineRegenerationData.FCpu;
            m_AllFBlocks = onlineRegenerationData.AllFBlocks;
            m_OnlineRuntimegroups = onlineRegenerationData.OnlineRuntimegroups;
            m_CommandProcessor = commandProcessor;
            m_IecplUtilitiesWrapper = IecplUtilitiesWrapper.GetInstance();
        }
        public bool Regenerate()
        {
            return RecreateRtgs();
        }
        private bool RecreateRtgs()
        {
            foreach (var onlineRuntimegroup in m_OnlineRuntimegroups)
            {
                // A new argument collection is built for each group because ExecuteCreateCommand
                // attaches the collection itself to the command.
                var arguments = new NameObjectCollection();
                var data = onlineRuntimegroup.RuntimegroupData;
                arguments.Add("ControllerTarget", m_FCpu.ExtractEncapsulatedCoreObject());
                arguments.Add("RuntimegroupName", onlineRuntimegroup.Name);
                arguments.Add("RequiresInputValidation", false);
                arguments.Add("ArgumentFobName", data.FobName);
                arguments.Add("CycleTime", (int)data.CycleTime);
                arguments.Add("PhaseShift", (int)data.PhaseShift);
                arguments.Add("Priority", (int)data.Priority);
                // Single throws unless exactly one F-block has the main safety name.
                var mainBlock = m_AllFBlocks.Single(t => t.BlockName == data.MainSafetyName);
                arguments.Add("IBlockMainSafety",
                    m_IecplUtilitiesWrapper.GetBusinessLogicBlock(mainBlock.ExtractEncapsulatedCoreObject()));

                // A main block that is not a function block gets no IBlockIDB argument.
                if (mainBlock is IFFunctionBlock functionBlock)
                {
                    // Without a recorded IDB name, the FB must have exactly one instance data
                    // block. With a name, exactly one instance must carry that name. Otherwise
                    // Single throws.
                    var instanceDataBlock = data.MainSafetyIdbName == null
                        ? functionBlock.InstanceDataBlocks.Single()
                        : functionBlock.InstanceDataBlocks.Single(t => t.Name == data.MainSafetyIdbName);
                    var mainSafetyIdb = instanceDataBlock.ExtractEncapsulatedCoreObject();
                    arguments.Add("IBlockIDB",
                        m_IecplUtilitiesWrapper.GetBusinessLogicBlock(mainSafetyIdb));
                }
                arguments.Add("IsRecreationDuringUpload", true);

                if (ExecuteCreateCommand(arguments) != CommandReturnCodes.Ok)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Attaches the prepared arguments to a new create command, executes it and returns only
        /// the return code of the executed command's result.
        /// </summary>
        private CommandReturnCodes ExecuteCreateCommand(NameObjectCollection arguments)
        {
            var command = m_CommandProcessor.CreateCommand("S7FP.CreateRuntimegroup");
            command.Arguments = arguments;

            var result = m_CommandProcessor.Execute(command);
            return result.CommandResult.ReturnCode;
        }
    }
}
