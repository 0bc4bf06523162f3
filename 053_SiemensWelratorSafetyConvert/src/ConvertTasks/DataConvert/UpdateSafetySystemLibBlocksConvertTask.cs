/*
 * For an F-CPU, looks up the highest safety system version that the Plus library know-how reports
 * as available. It applies that version by executing a change command through the command
 * processor. Non-F CPUs are skipped. The command carries the CPU's core object as target and the
 * version string as value.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    /// <summary>
    /// Convert task to update the safety system version of an F-CPU to the highest available version.
    /// </summary>
    class UpdateSafetySystemLibBlocksConvertTask : BaseConvertTask<MainConvertContext>
    {
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly ICommandProcessor m_CommandProcessor;

        public UpdateSafetySystemLibBlocksConvertTask(IFailsafeKnowHowFactory failsafeKnowHowFactory, ICommandProcessor commandProcessor)
        {
            if (failsafeKnowHowFactory == null)
            {
                throw new ArgumentNullException("failsafeKnowHowFactory");
            }
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
            m_CommandProcessor = commandProcessor;
        }

        public override void Run()
        {
            if (Context.IsFCpu)
            {
                UpdateSafetySystemVersion(Context.FCpu);
            }
        }

        private void UpdateSafetySystemVersion(IFCpu fCpu)
        {
            // The version is passed on exactly as returned, without comparing it to the CPU's
            // current version.
            CommandChange(fCpu, m_FailsafeKnowHowFactory.LibraryKnowHowPlus.GetHighestAvailableSafetySystemVersion(fCpu));
        }

        private void CommandChange(IFCpu cpu, string version)
        {
            // The command and its arguments are identified by name strings, so a misspelled
            // command or key is not caught at compile time.
            ICommand command = m_CommandProcessor.CreateCommand("S7FP.ChangeSafetySystemVersion");
            command.Arguments.Add("ControllerTarget", cpu.ExtractEncapsulatedCoreObject());
            command.Arguments.Add("Value", version);
            // Input validation is switched off and OptionalDisableCleanup is set to true for this
            // change.
            command.Arguments.Add("RequiresInputValidation", false);
            command.Arguments.Add("OptionalDisableCleanup", true);
            m_CommandProcessor.Execute(command);
        }
    }
}
