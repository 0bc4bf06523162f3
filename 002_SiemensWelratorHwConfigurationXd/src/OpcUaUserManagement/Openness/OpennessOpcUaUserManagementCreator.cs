namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Openness
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// This class is inherited from User Management SUA interface
    /// </summary>
    internal class OpennessOpcUaUserManagementCreator : DlcBase, IOpennessOpcUaUserManagementCreator
    {
        /// <inheritdoc/>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // Each clone is a new creator attached to its own working context and shares no state
            // with this one.
            var creator = new OpennessOpcUaUserManagementCreator();
            creator.Attach(workingContext);
            return creator;
        }

        IOpennessOpcUaUserManagementService IOpennessOpcUaUserManagementCreator.GetOpennessOpcUaUserManagementService(IConfigBase opcUaSubmodule)
        {
            if (opcUaSubmodule == null)
            {
                throw new ArgumentNullException(nameof(opcUaSubmodule));
            }

            // Create a new instance of User Management objects for the calling thread
            return new OpennessOpcUaUserManagementService(opcUaSubmodule, new OpcUaUserManagementFacade());
        }
    }
}
