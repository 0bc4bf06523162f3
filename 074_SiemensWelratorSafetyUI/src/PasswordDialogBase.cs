using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Base class for dialogs with password handling
    /// Contains all logic which is independend from offline|online|define password
    /// </summary>
    internal abstract class PasswordDialogBase : Siemens.Automation.UI.Controls.UserControl
    {
        #region Methods

        protected IDialogFrame DialogFrame { get; set; }
        protected IViewFrame m_ViewFrame;
        protected readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordDialogBase" /> class.
        /// </summary>
        /// <param name="workingContext">Context of the working environment that specifies the execution environment.</param>
        internal PasswordDialogBase(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        /// <summary>
        /// Create IViewFrame based on passed viewId
        /// </summary>
        /// <param name="viewId">
        /// ViewId specifying which view should be instantiated.
        /// </param>
        /// <param name="passwordViewPayload">
        /// The instance of view payload that contains the settings for the rendering of view frame.
        /// </param>
        protected void CreateFrame(string viewId, PasswordViewPayload passwordViewPayload)
        {
            // Each call makes a new frame group with no parent; the dialog lives in that group and
            // is not attached to an existing window.
            IFrameGroup passwordFrameGroup = ((IViewManager)m_WorkingContext.DlcManager.Load("Siemens.Automation.FrameApplication.ViewManager", true)).CreateFrameGroup(null);

            // The cast gives null when Show returns something that is not an IViewFrame, so the
            // check below catches that case as well as a null return.
            m_ViewFrame = passwordFrameGroup.Show(viewId, passwordViewPayload) as IViewFrame;

            if (m_ViewFrame == null)
            {
                throw new InvalidOperationException("The ViewFrame is null.");
            }

            // Subclasses use DialogFrame for buttons, caption and Show, so a missing service
            // throws here instead of failing later with a null reference.
            DialogFrame = m_ViewFrame.GetService(typeof(IDialogFrame)) as IDialogFrame;

            if (DialogFrame == null)
            {
                // Includes the view id so it is clear which registered view lacks the dialog frame
                // service.
                throw new InvalidOperationException("The DialogFrame is null. ViewId is " + viewId);
            }
        }

        #endregion
    }
}
