using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Openness.Browsable;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using BrowsableCollection = global::Siemens.Automation.Basics.Browsing.BrowsableCollection;

namespace Siemens.Welrator.Safety.Openness.Service
{
    /// <summary>
    /// Provides the possibility to manipulate failsafe settings.
    /// </summary>
    internal class SafetySettingsService : BaseOpennessCommandTarget
    {
        /// <summary>
        /// The get applicable safety system versions command id.
        /// </summary>
        private const string GetApplicableSafetySystemVersions_CommandId = "Siemens.Engineering.Safety.SafetySettings.GetApplicableSafetySystemVersions";

        /// <summary>
        /// Prevents a default instance of the <see cref="SafetySettingsService"/> class from being created.
        /// </summary>
        private SafetySettingsService()
        {
        }

        /// <summary>
        /// Called after successfully attaching the target to the service.
        /// </summary>
        protected override void OnPostAttach()
        {
            // The base attach has to run first so that Register has a set-up service container to
            // add to.
            base.OnPostAttach();

            // In case of the API, KnowHow version is always the newest available for the specific program (F-CPU)
            // since the API project shall be interchangeable with the latests IXSALOR.
            Register<IFailsafeKnowHowFactory>(FailsafeKnowHowFactory);
        }

        /// <summary>
        /// Gets a list of all know commands.
        /// </summary>
        /// <value>
        /// The commands.
        /// </value>
        protected override IEnumerable<string> Commands
        {
            get
            {
                yield return SetProperty_CommandId;
                yield return SetProperties_CommandId;
                yield return CleanUp_CommandId;
                // This list has to stay in step with the switch in OnExecute; a command listed
                // here but not handled there comes back as Rejected.
                yield return GetApplicableSafetySystemVersions_CommandId;
            }
        }

        /// <summary>
        /// Executes the specified command type.
        /// </summary>
        /// <exception cref="ArgumentNullException">If the specified argument is <c>null</c>.</exception>
        /// <exception cref="InvalidOperationException">If the command is a multi set command and the command object is not set.</exception>
        /// <param name="command">The command.</param>
        /// <param name="commandObject">Object to apply the command to.</param>
        /// <returns>
        /// Command result of the specified search command.
        /// </returns>
        protected override CommandResult OnExecute(ICommand command, object commandObject)
        {
            // Rejected is the default so that an unknown command id returns a result instead of
            // throwing.
            CommandResult result = new CommandResult(CommandReturnCodes.Rejected);
            switch (command.CommandID)
            {
                case SetProperty_CommandId:
                    result = PerformSetCommand(command, commandObject);
                    break;
                case SetProperties_CommandId:
                    result = PerformMultiSetCommand(command, commandObject);
                    break;
                case CleanUp_CommandId:
                    result = CleanSystemGeneratedObjects(commandObject);
                    break;
                case GetApplicableSafetySystemVersions_CommandId:
                    result = new CommandResult(CommandReturnCodes.Success)
                    {
                        ReturnValue = new BrowsableCollection(GetApplicableSafetySystemVersions(commandObject)),
                    };
                    break;
            }

            return result;
        }

        protected override IFCpu GetFCpu(object commandObject)
        {
            IFCpu fCpu;
            // Only these three browsable types carry an F-CPU; any other command object is treated
            // as a caller error.
            switch (commandObject)
            {
                case SafetySettings settings:
                    fCpu = settings.GetFCpu();
                    break;
                case AssignmentOfBlockNumbers numbers:
                    fCpu = numbers.GetFCpu();
                    break;
                case SafetyAdministration administration:
                    fCpu = administration.GetFCpu();
                    break;
                default:
                    throw CreateInvalidCommandObjectTypeException(nameof(commandObject));
            }

            // Every command that reaches the CPU through this method fails with a localized
            // message when the CPU is not in a usable state.
            if (!OpennessFCpuValidator.IsFCpuValid(fCpu))
            {
                throw new Exceptions.InvalidFCpuException();
            }

            return fCpu;
        }

        /// <summary>
        /// Cleans the system generated objects.
        /// </summary>
        /// <param name="commandObject">BrowsableFolder object.</param>
        /// <returns>Returns the result of the command.</returns>
        private CommandResult CleanSystemGeneratedObjects(object commandObject)
        {
            // The cleanup runs as a separate command through the processor; its result is handed
            // back unchanged, so a failure inside it shows up as that command's return code.
            ICommandProcessor commandProcessor = WorkingContext.DlcResolver.Get<ICommandProcessor>();
            ICommand destructiveCommand = commandProcessor.CreateCommand("S7FP.CleanCompilerGeneratedObjects");
            // GetFCpu validates the CPU before anything is deleted, so an invalid CPU throws
            // before the cleanup command runs.
            destructiveCommand.Arguments.Add("ControllerTarget", GetFCpu(commandObject).ExtractEncapsulatedCoreObject());
            commandProcessor.Execute(destructiveCommand);
            return destructiveCommand.CommandResult;
        }

        /// <summary>
        /// Gets a collection of all supported safety versions (versions, not own firmwares).
        /// </summary>
        /// <param name="commandObject">BrowsableFolder object.</param>
        /// <returns>Returns the result of the command.</returns>
        private List<SafetySystemVersion> GetApplicableSafetySystemVersions(object commandObject)
        {
            List<SafetySystemVersion> resultList;
            // Only SafetySettings is accepted here, even though GetFCpu also handles other types.
            if (commandObject is SafetySettings safetySettings)
            {
                resultList = new List<SafetySystemVersion>();
                IFCpu fCpu = safetySettings.GetFCpu();
                Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.GetApplicableSafetySystemVersions(fCpu)
                    .ForEach(version =>
                    {
                        resultList.Add(new SafetySystemVersion(safetySettings, WorkingContext, version));
                    });
                return resultList;
            }

            // The name passed is that of the pattern variable, not of the actual argument,
            // commandObject.
            throw CreateInvalidCommandObjectTypeException(nameof(safetySettings));
        }
    }
}
