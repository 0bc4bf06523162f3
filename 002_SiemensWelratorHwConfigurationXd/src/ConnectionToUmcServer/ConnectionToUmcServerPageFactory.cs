using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ConnectionToUmcServer.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ConnectionToUmcServer
{
    /// <summary>
    /// This class is responsible for creating the userControl which is to show
    /// Umc Configuration Page.
    /// </summary>
    internal class ConnectionToUmcServerPageFactory : DlcBase, IUserControlFactory, IDlc
    {
        /// <summary>
        /// This is the only control id this factory answers to; any other id yields null.
        /// </summary>
        private string c_ConnectionToUserManagementId = "ConnectionToUmcServerId";

        /// <summary>
        /// The factory is loaded by its type name through the DLC manager at the time the control
        /// is created.
        /// </summary>
        private string c_OpcUaServerFactoryDlc = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.OpcUaServerCertificateFactory";

        private string c_ConnectionToUserManagement = "Siemens.Welrator.HwConfiguration.ModulesFramework.UI.ProtectionAndSecurity.UmcServerConfigurationUserControlFactory";

        /// <summary>
        /// Clones the current DLC instance and attaches in provided working context.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>The cloned DLC instance.</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            return new ConnectionToUmcServerPageFactory();
        }

        /// <summary>
        /// Creates the user control.
        /// </summary>
        /// <param name="userControlId">The object id of the user control.</param>
        /// <returns>user control</returns>
        object IUserControlFactory.CreateUserControl(string userControlId)
        {
            // The comparison is ordinal and case-sensitive, so a null, empty or differently cased
            // id returns null.
            if (string.IsNullOrEmpty(userControlId) || !userControlId.Equals(this.c_ConnectionToUserManagementId))
            {
                return null;
            }

            // The "as" cast yields null if the loaded DLC is not an IUserControlFactory, and the
            // page view then receives null.
            IUserControlFactory opcCertView = this.WorkingContext.DlcManager.Load(this.c_OpcUaServerFactoryDlc) as IUserControlFactory;

            IUserControlFactory connectionToUmcView = this.WorkingContext.DlcManager.Load(this.c_ConnectionToUserManagement) as IUserControlFactory;

            // The page joins the certificate view and the user-management server view, in that
            // order.
            return new ConnectionToUmcServerPageView(opcCertView, connectionToUmcView);
        }
    }
}
