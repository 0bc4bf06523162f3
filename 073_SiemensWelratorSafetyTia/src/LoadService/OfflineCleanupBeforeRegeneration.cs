/*
 * Prepares the offline failsafe program for regeneration. It first removes the program's
 * compilation info, if there is any, and then deletes each existing runtime group by issuing one
 * "S7FP.DeleteRuntimegroup" command per group. The compilation info is removed even if a later
 * runtime group delete fails.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Provides functionality to cleanup the failsafe program before the regeneration process is executed.
    /// </summary>
    internal class OfflineCleanupBeforeRegeneration : IDataRegenerator
    {
        private readonly IFCpu m_FCpu;
        private readonly ICommandProcessor m_CommandProcessor;

        internal OfflineCleanupBeforeRegeneration(IOnlineRegenerationData onlineRegenerationData, ICommandProcessor commandProcessor)
        {
            m_FCpu = onlineRegenerationData.FCpu;
            m_CommandProcessor = commandProcessor;
        }

        public bool Regenerate()
        {
            DeleteExistingCompilationInfo();
            return TryDeleteAllExistingRtgs();
        }

        private void DeleteExistingCompilationInfo()
        {
            if (m_FCpu.FailsafeProgram.HasCompilationInfo)
            {
                m_FCpu.FailsafeProgram.CompilationInfo.Delete();
            }
        }

        private bool TryDeleteAllExistingRtgs()
        {
            foreach (var rtg in m_FCpu.FailsafeProgram.Runtimegroups)
            {
                // Each runtime group gets its own command, whose arguments identify the group's
                // info attribute set, the owning CPU and the group name.
                var command = m_CommandProcessor.CreateCommand("S7FP.DeleteRuntimegroup");
                command.Arguments.Add("RuntimegroupInfo", rtg.ExtractEncapsulatedCoreObject().GetAttributeSet<Welrator.Safety.Model.IRuntimegroupInfo>());
                command.Arguments.Add("ControllerTarget", m_FCpu.ExtractEncapsulatedCoreObject());
                command.Arguments.Add("RuntimegroupName", rtg.Name);
                command.Arguments.Add("RequiresInputValidation", false);

                // The executed command that comes back is the one whose CommandResult is checked.
                command = m_CommandProcessor.Execute(command);
                // Any return code other than Ok stops the loop and reports false, and groups after
                // the failing one are not attempted.
                if (command.CommandResult.ReturnCode != CommandReturnCodes.Ok)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
