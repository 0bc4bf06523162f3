/*
 * Handles the notice that a controller is being brought up to the latest version. It wraps the
 * controller as a failsafe CPU and, only when that works, builds and runs a named command that
 * changes the safety system version to the value the library know-how gives for that CPU. The
 * three collaborators come in once through the constructor and are kept for the life of the
 * instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Runtime.Library
{
    internal class UpdatePlcToLatestLibraryImplementation : IUpdatePlcToLatestVersionNotification
    {
        #region Fields
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="UpdatePlcToLatestLibraryImplementation"/>.
        /// </summary>
        /// <param name="failsafeObjectFactory"><see cref="IFailsafeObjectFactory"/>.</param>
        /// <param name="commandProcessor"><see cref="ICommandProcessor"/>.</param>
        /// <param name="libraryKnowHowPlus"><see cref="ILibraryKnowHowPlus"/>.</param>
        public UpdatePlcToLatestLibraryImplementation(IFailsafeObjectFactory failsafeObjectFactory, ICommandProcessor commandProcessor,
                                                      ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            // Each dependency is checked here, so a missing one fails when the object is built and
            // not later in NotifyUpdatePlcToLatestVersion.
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException(nameof(libraryKnowHowPlus));
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_CommandProcessor = commandProcessor;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// called when the target device moves to online to trigger conversion of the firmaware (non-volatile) version.
        /// </summary>
        /// <param name="controllerTarget"><see cref="ICoreObject"/>.</param>
        /// <returns>The response for if the conversion was succssesful or not.</returns>
        public CommandResult NotifyUpdatePlcToLatestVersion(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            // The factory is asked for IUnspecificCpu and the result is cast with as, so a
            // controller that is not a failsafe CPU gives null instead of throwing.
            IFCpu conversionCpu = m_FailsafeObjectFactory.Create<IUnspecificCpu>(controllerTarget) as IFCpu;
            if (conversionCpu != null)
            {
                // The command is found by its name in the command processor, and its arguments
                // carry the controller and the target version.
                ICommand command = m_CommandProcessor.CreateCommand("S7FP.ChangeSafetySystemVersion");
                command.Arguments.Add("ControllerTarget", controllerTarget);
                // The target version is asked for each time this runs, from the CPU being
                // converted.
                command.Arguments.Add("Value", m_LibraryKnowHowPlus.GetCurrentSafetySystemVersionFromStandardLibService(conversionCpu));
                command.CommandObjects = new List<ICoreObject> { controllerTarget };
                m_CommandProcessor.Execute(command);

                // The result is read from the command after Execute returns, so it holds what the
                // command recorded about the conversion.
                return command.CommandResult;
            }

            // A controller that is not a failsafe CPU gets OkWithWarnings, and no command is
            // created or run.
            return new CommandResult(CommandReturnCodes.OkWithWarnings);
        }
        #endregion Methods
    }
}
