using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    /// <summary>
    /// This class defines opcua server certitificate UserControlsCategory
    /// </summary>
    internal class OpcUaServerCertificateFactory : IUserControlFactory, IDlc
    {
        #region Private members

        /// <summary>
        /// Defines working context
        /// </summary>
        private IWorkingContext m_WorkingContext;

        #endregion Private members

        #region IDlc methods

        /// <summary>
        /// IDlc method to attach working context to the class
        /// </summary>
        /// <param name="workingContext">defines working context in the application</param>
        /// <returns>always returns true</returns>
        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            // Always succeeds; the context is stored without a null check.
            return true;
        }

        /// <summary>
        /// IDlc method to PostAttach working context to the class
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// IDlc method to detach working context from the class
        /// </summary>
        public void PreDetach()
        {
        }

        /// <summary>
        /// IDlc method to Detach working context from the class
        /// </summary>
        public void Detach()
        {
            // After Detach, WorkingContext returns null until Attach is called again.
            m_WorkingContext = null;
        }

        /// <summary>
        /// Clones the member of the class
        /// </summary>
        /// <returns>it returns a new attached factory</returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // The clone is a fresh factory attached to the given context; it shares no state with
            // this instance.
            var opcUaServerCertificateFactory = new OpcUaServerCertificateFactory();
            opcUaServerCertificateFactory.Attach(workingContext);
            return opcUaServerCertificateFactory;
        }

        /// <summary>
        /// Checks if can be unloaded
        /// </summary>
        public PreDetachResults CanUnload
        {
            // Unloading is never refused.
            get { return PreDetachResults.OkToDetach; }
        }

        /// <summary>
        /// readonly reference of class name
        /// </summary>
        public string ClassName
        {
            get { return GetType().FullName; }
        }

        /// <summary>
        /// Defines the readonly reference of working context
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the UserControl.
        /// </summary>
        /// <param name="userControlId">UserControl Id</param>
        /// <returns>returns the control</returns>
        public object CreateUserControl(string userControlId)
        {
            // Ids are compared ordinally, so case matters and each id must equal its
            // CertificateConstants value exactly. A null userControlId throws
            // NullReferenceException. Every call creates a new control, each with its own
            // CertificateHelpFactory.
            if (userControlId.Equals(CertificateConstants.OpcUaServerCertificateId, StringComparison.Ordinal))
            {
                return new OpcUaServerCertificate.View.OpcUaServerCertificate(new CertificateHelpFactory());
            }
            if (userControlId.Equals(CertificateConstants.OpcUaTrustedClients, StringComparison.Ordinal))
            {
                return new CertificateControls.OpcUaTrustedClients(new CertificateHelpFactory());
            }
            if (userControlId.Equals(CertificateConstants.CurrentCertificateManager, StringComparison.Ordinal))
            {
                return new CertificateControls.CurrentCertificateManager(new CertificateHelpFactory());
            }
            if (userControlId.Equals(CertificateConstants.PartnerCertificateManager, StringComparison.Ordinal))
            {
                return new CertificateControls.PartnerCertificateManager(new CertificateHelpFactory());
            }
            if (userControlId.Equals(CertificateConstants.CertificateManagement, StringComparison.Ordinal))
            {
                return new CertificateControls.CertificateManagement(new CertificateHelpFactory());
            }
            if (userControlId.Equals(CertificateConstants.CertificateAuthentification, StringComparison.Ordinal))
            {
                // This control is the only one built without a certificate help factory.
                return new CertificateControls.CertificateAuthentification();
            }
            // Unknown ids return null, so callers must check the result.
            return null;
        }
        #endregion Public Methods
    }
}
