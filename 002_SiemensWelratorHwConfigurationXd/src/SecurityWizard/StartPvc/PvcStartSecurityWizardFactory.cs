using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc.View;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Telemetry;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Telemetry.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc
{
    /// <summary>
    /// This class creates and returns the instance of the User control class.
    /// </summary>
    internal class PvcStartSecurityWizardFactory : DlcBase, IUserControlFactory
    {       
        /// <summary>
        /// This must equal the id the host requests. Every other id makes CreateUserControl return
        /// null.
        /// </summary>
        const string StartSecurityWizard = "StartSecurityWizard";
        /// <summary>
        /// IDlc interface implemeentation
        /// </summary>
        /// <param name="workingContext">Working Context</param>
        /// <returns>Clone PvcStartSecurityWizardFactory</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // Returns a new factory and does not use the workingContext argument. The only other
            // member is a constant, so nothing else needs copying.
            return new PvcStartSecurityWizardFactory();
        }

        /// <summary>
        /// Its implementation has to create an instance of the requested user control.
        /// If the passed id does not match the expected user control id the implementation has to 
        /// return a null value.
        /// </summary>
        /// <param name="userControlId">The id of the user control which has to be created</param>
        /// <returns>Instance of view class to bind it to the user control.</returns>
        public object CreateUserControl(string userControlId)
        {
            // Null, empty and non-matching ids all return null, which tells the host this factory
            // does not supply that control. The comparison is ordinal and case-sensitive.
            if (!string.IsNullOrEmpty(userControlId) && userControlId.Equals(StartSecurityWizard))
            {
                // Each call builds a new view. It stays empty until the host calls Initialize with
                // its parameters.
                return new PvcStartSecurityWizardView(WorkingContext);
            }

            return null;
        }        
  }
}
