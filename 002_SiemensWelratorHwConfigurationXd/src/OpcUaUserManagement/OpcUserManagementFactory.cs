namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    /// <summary>
    /// Class to create Opc Ua User Management section.
    /// </summary>
    internal class OpcUserManagementFactory : IUserControlFactory, IDlc
    {
        #region Member Variables

        private IWorkingContext m_WorkingContext;

        #endregion

        #region Methods

        /// <summary>
        /// Attaches the specified working context.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>
        ///   <c>true</c> if attach was successful; otherwise <c>false</c>.
        /// </returns>
        public bool Attach(IWorkingContext workingContext)
        {
            // Always succeeds; the stored context is not used anywhere in this class.
            this.m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Called after attach.
        /// </summary>
        public void PostAttach()
        {
            // Nothing to do here.
            return;
        }

        /// <summary>
        /// Called before detach.
        /// </summary>
        public void PreDetach()
        {
            // Nothing to do here.
            return;
        }

        /// <summary>
        /// Detaches this instance from the working context.
        /// </summary>
        public void Detach()
        {
            this.m_WorkingContext = null;
        }

        /// <summary>
        /// Clones the specified working context.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>Returns a new instance of the DLC.</returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            OpcUserManagementFactory result = new OpcUserManagementFactory();
            // Each clone gets its own context, so no state is shared with this instance.
            result.Attach(workingContext);
            return result;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets whether the DLC can be unloaded.
        /// </summary>
        public PreDetachResults CanUnload
        {
            get
            {
                return PreDetachResults.Ok;
            }
        }

        /// <summary>
        /// It gets the class name of object.
        /// </summary>
        public string ClassName
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Gets the working context assigned in <see cref="IDlc.Attach" />.
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get
            {
                return this.m_WorkingContext;
            }
        }
        #endregion

        #region IUserControlFactory

        /// <summary>
        /// Creates the control.
        /// </summary>
        /// <param name="userControlId">The user control id.</param>
        /// <returns>The created user control.</returns>
        public object CreateUserControl(string userControlId)
        {
          const string c_UserManagement = "UserManagement";
            // Only the exact, case-sensitive id "UserManagement" creates a control; a null, empty
            // or any other id returns null.
            if (!String.IsNullOrEmpty(userControlId) && userControlId.Equals(c_UserManagement))                
            {
                // The new control is not initialized here; whoever uses it must call Initialize
                // with parameters before using it.
                return new OpcUserManagement();
            }

            return null;
        }
        #endregion
    }
}
