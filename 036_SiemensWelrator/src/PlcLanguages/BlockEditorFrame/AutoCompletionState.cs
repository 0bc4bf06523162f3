/*
 * Keeps the auto-completion popup's session info for one text box at a time. AttachTo subscribes
 * to the box's opening and closing events and loads the info from the persistence object. While
 * attached, the opening handler pushes the info into the box and the closing handler reads it
 * back. DetachFrom stores the info and unsubscribes. DetachFrom only works with the same box that
 * was attached, and the instance can be attached again afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public sealed class AutoCompletionState
    {
        public AutoCompletionState(IAutoCompletionSessionInfoPersistence sessionInfoPersistence)
        {
            if (sessionInfoPersistence == null)
            {
                throw new ArgumentNullException("sessionInfoPersistence");
            }

            m_SessionInfoPersistence = sessionInfoPersistence;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void AttachTo(TextBox textBox)
        {
            if (textBox == null)
            {
                throw new ArgumentNullException("textBox");
            }

            // A second AttachTo without a DetachFrom in between is rejected. DetachFrom sets the
            // field back to null, which allows a new attach.
            if (m_TextBox != null)
            {
                throw new InvalidOperationException("This instance is already attached to another textbox.");
            }

            m_TextBox = textBox;
            m_TextBox.AutoCompletionControlOpening += AutoCompletionControlOpening;
            m_TextBox.AutoCompletionControlClosing += AutoCompletionControlClosing;

            var sessionInfo = m_SessionInfoPersistence.Load();
            // A null from Load, as the null persistence always returns, is replaced by a fresh
            // instance, so the handlers always see a non-null value after attaching.
            m_SessionInfo = sessionInfo ?? new AutoCompletionSessionInfo();
        }

        public void DetachFrom(TextBox textBox)
        {
            if (textBox == null)
            {
                throw new ArgumentNullException("textBox");
            }

            // Also throws when nothing is attached, because a null field never equals the non-null
            // argument.
            if (m_TextBox != textBox)
            {
                throw new InvalidOperationException("This instance is not attached to the specified textbox.");
            }

            // Saves whatever the closing handler last captured.
            m_SessionInfoPersistence.Store(m_SessionInfo);

            m_TextBox.AutoCompletionControlOpening -= AutoCompletionControlOpening;
            m_TextBox.AutoCompletionControlClosing -= AutoCompletionControlClosing;

            m_TextBox = null;
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        void AutoCompletionControlOpening(object sender, EventArgs e)
        {
            // A zero width is treated as no saved layout, so the box keeps its own defaults.
            if (m_SessionInfo != null && m_SessionInfo.AutoCompletionInfo.Width != 0)
            {
                m_TextBox.LoadSessionInfo(sender, ref m_SessionInfo);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        void AutoCompletionControlClosing(object sender, EventArgs e)
        {
            // Passed by ref so the text box can replace the instance this object later stores.
            m_TextBox.RetreiveSessionInfo(sender, ref m_SessionInfo);
        }

        readonly IAutoCompletionSessionInfoPersistence m_SessionInfoPersistence;
        TextBox m_TextBox;
        AutoCompletionSessionInfo m_SessionInfo;
    }
}
