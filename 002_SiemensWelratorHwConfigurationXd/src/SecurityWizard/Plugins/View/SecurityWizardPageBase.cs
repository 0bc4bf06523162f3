using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.WizardDialog;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Common base for security wizard pages: localized title and hint, position, and the owned
    /// content control.
    /// </summary>
    internal abstract class SecurityWizardPageBase : ISecurityWizardPage, IDisposable
    {
        protected Control m_ContentControl;
        private const string AssemblyName = "Siemens.Welrator.Hwcn.XddBusinessLogic";
        private const string ResourceFileName = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.SecurityWizardResources";

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityWizardPageBase"/> class.
        /// </summary>
        /// <param name="titleResourceID">The title resource ID.</param>
        /// <param name="hintResourceID">The hint resource ID.</param>
        /// <param name="position">The position of the page amongst the others.</param>
        public SecurityWizardPageBase(string titleResourceID, string hintResourceID, uint position)
        {
            // Title and hint are resolved from the SecurityWizardResources file in the assembly
            // named above.
            Title = CreateResourceBased(titleResourceID);
            Hint = CreateResourceBased(hintResourceID);
            Position = position;
        }
        #endregion

        /// <summary>
        /// Creates a resource based <see cref="MultilingualText"/> instance
        /// </summary>
        /// <param name="resourceId">id of resource (IMPORTANT Localization Hint: entries in resource files with same key should be identical</param>
        /// <returns>resource based localized ListViewItem.Text</returns>
        private MultilingualText CreateResourceBased(string resourceId)
        {
            // Entries with the same key across resource files should be identical, because the
            // text is looked up by key only.
            return MultilingualTextFactory.CreateResourceBased(resourceId, AssemblyName, ResourceFileName, null);
        }

        /// <summary>
        /// Position of the current page amongst the others. The semantic is:
        /// 0: Should be the preceding page of the current.
        /// 1 or less/2: Should be the page after the preceding but before the current.
        /// 2 or more: should be after the current page
        /// 
        /// If two pages have both the same position, this will cause an exception on synchronization with the server.
        /// </summary>
        public uint Position { get; }

        /// <summary>
        /// Wizard page's title.
        /// </summary>
        public MultilingualText Title { get; }

        /// <summary>
        /// Wizard page's hint.
        /// </summary>
        public MultilingualText Hint { get; }

        /// <summary>
        /// Gets the content control.
        /// </summary>
        /// <value>
        /// The content control.
        /// </value>
        public Control ContentControl
        {
            get { return m_ContentControl; }
        }
        /// <summary>
        /// Gets a value indicating whether [is valid].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is valid]; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsValid { get; protected set; }

        /// <summary>
        /// Occurs when [is valid changed].
        /// </summary>
        public virtual event EventHandler<EventArgs> IsValidChanged;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        ///
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged
        /// resources; <c>false</c> to release only unmanaged
        /// resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The content control is owned by the page and disposed with it. Dispose(true) does
            // nothing if the content control is null, for example when called a second time.
            if (disposing)
            {
                // Releasing resources
                m_ContentControl?.Dispose();
                m_ContentControl = null;
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Release method that disposes the class after usage.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
