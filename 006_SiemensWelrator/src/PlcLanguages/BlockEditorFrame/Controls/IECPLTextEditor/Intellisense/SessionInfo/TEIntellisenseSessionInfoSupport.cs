namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense.SessionInfo
{
    using System;

    using Siemens.Automation.UI.Controls;

    /// <summary>
    /// Class that helps to store and load <see cref="AutoCompletionControl" /> content and display size as a session info.
    /// </summary>
    public class TEIntellisenseSessionInfoSupport : IIntellisenseSessionInfoSupport
    {
        private IAutoCompletionSessionInfoSupport m_Support;
        private AutoCompletionSessionInfo m_SessionInfo;
        private IAutoCompletionWindowSettings m_Settings;

        /// <summary>
        /// Gets or sets the <see cref="IAutoCompletionSessionInfoSupport" /> that manages loading and storing content of an
        /// <see cref="AutoCompletionControl" />.
        /// </summary>
        /// <value>The <see cref="IAutoCompletionSessionInfoSupport" /> that manages loading and storing content of an
        /// <see cref="AutoCompletionControl" />.</value>
        private IAutoCompletionSessionInfoSupport Support
        {
            get
            {
                return m_Support;
            }

            set
            {
                // Reassigning the same instance is a no-op, so handlers are never subscribed twice
                // to one support.
                if (m_Support != value)
                {
                    if (m_Support != null)
                    {
                        // Unsubscribing from the old support first keeps it from raising events
                        // into this object after it was replaced.
                        DetachSupport();
                    }

                    m_Support = value;
                    // Setting null only detaches, since AttachSupport ignores a null support;
                    // CleanUp relies on this.
                    AttachSupport();
                }
            }
        }

        /// <summary>
        /// Attaches event handler to the the <see cref="IAutoCompletionSessionInfoSupport" />.
        /// </summary>
        private void AttachSupport()
        {
            if (m_Support != null)
            {
                m_Support.AutoCompletionControlOpening += Support_AutoCompletionControlOpening;
                m_Support.AutoCompletionControlClosing += Support_AutoCompletionControlClosing;
            }
        }

        /// <summary>
        /// Detaches event handler from the the <see cref="IAutoCompletionSessionInfoSupport" />.
        /// </summary>
        private void DetachSupport()
        {
            if (m_Support != null)
            {
                m_Support.AutoCompletionControlOpening -= Support_AutoCompletionControlOpening;
                m_Support.AutoCompletionControlClosing -= Support_AutoCompletionControlClosing;
            }
        }

        /// <summary>
        /// Store content and display size of the <see cref="AutoCompletionControl" />.
        /// </summary>
        /// <param name="sender">The sender instance.</param>
        /// <param name="e">The Event args.</param>
        private void Support_AutoCompletionControlClosing(object sender, EventArgs e)
        {
            // The support fills m_SessionInfo through the ref argument, so the stored settings
            // reflect the popup as it was when it closed.
            m_Support.RetreiveSessionInfo(sender, ref m_SessionInfo);
            m_Settings?.StoreSettings(m_SessionInfo);
        }

        /// <summary>
        /// Set the content and diaplay size of the <see cref="AutoCompletionControl" />.
        /// </summary>
        /// <param name="sender">The sender instance.</param>
        /// <param name="e">The Event args.</param>
        private void Support_AutoCompletionControlOpening(object sender, EventArgs e)
        {
            // m_SessionInfo can be null after creating the AutoCompletionController
            // or the width/height can have an invalid value
            if ((m_SessionInfo == null) || (m_SessionInfo.AutoCompletionInfo.Width <= 0)
                || (m_SessionInfo.AutoCompletionInfo.Height <= 0))
            {
                return;
            }

            // Settings are reloaded before applying, so values stored by another editor since the
            // last close take effect here.
            m_Settings?.LoadSettings(m_SessionInfo);

            m_Support.LoadSessionInfo(sender, ref m_SessionInfo);
        }

        /// <summary>
        /// Configures an <see cref="IAutoCompletionSessionInfoSupport" /> to store content and display size of the
        /// consumed <see cref="AutoCompletionControl" />.
        /// </summary>
        /// <param name="support">The support instance.</param>
        /// <param name="settings">The settings instance.</param>
        /// <exception cref="System.ArgumentNullException">
        /// support
        /// </exception>
        public void Configure(IAutoCompletionSessionInfoSupport support, IAutoCompletionWindowSettings settings = null)
        {
            if (support == null)
            {
                throw new ArgumentNullException("support");
            }

            // Assigning through the property detaches any earlier support before the new one is
            // subscribed, so Configure can be called more than once.
            Support = support;
            m_Settings = settings;
            // A fresh session info is created on every Configure, dropping anything held from an
            // earlier configuration; without settings it stays at its initial values and the
            // opening check then skips loading.
            m_SessionInfo = new AutoCompletionSessionInfo();
            m_Settings?.LoadSettings(m_SessionInfo);
        }

        /// <summary>
        /// Frees up the resources.
        /// </summary>
        public void CleanUp()
        {
            Support = null;
        }
    }
}
