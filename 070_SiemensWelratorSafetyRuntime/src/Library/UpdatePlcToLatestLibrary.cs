using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Runtime.Library
{
    /// <summary>
    /// Thin service wrapper; the work is done in UpdatePlcToLatestLibraryImplementation, which is
    /// created after the dependencies are registered.
    /// </summary>
    internal class UpdatePlcToLatestLibrary : AbstractDlc, IUpdatePlcToLatestVersionNotification
    {
        #region Fields
        private IUpdatePlcToLatestVersionNotification m_UpdatePlcToLatestLibraryImplementation;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatePlcToLatestLibrary"/> class.
        /// </summary>
        private UpdatePlcToLatestLibrary()
        {
        }
        #endregion Constructors

        /// <summary>
        /// Called after the DLC has been attached to the system.
        /// </summary>
        ///
        /// <remarks> Usually this is the place to register interfaces. </remarks>
        protected override void OnPostAttach()
        {
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<ICommandProcessor>(Dlcs.CommandProcessor);

            // Uses the implementation created in OnPostAttach; calling
            // NotifyUpdatePlcToLatestVersion before attach would dereference null.
            m_UpdatePlcToLatestLibraryImplementation = new UpdatePlcToLatestLibraryImplementation(FailsafeObjectFactory,
                                                                                                  Resolve<ICommandProcessor>(),
                                                                                                  Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus);
        }

        /// <summary>
        /// called when the target device moves to online to trigger conversion of the firmaware (non-volatile) version.
        /// </summary>
        /// <param name="controllerTarget"><see cref="ICoreObject"/>.</param>
        /// <returns>The response for if the conversion was succssesful or not.</returns>
        public CommandResult NotifyUpdatePlcToLatestVersion(ICoreObject controllerTarget)
        {
            return m_UpdatePlcToLatestLibraryImplementation.NotifyUpdatePlcToLatestVersion(controllerTarget);
        }
    }
}
