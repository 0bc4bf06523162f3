/*
 * Wraps another feedback context and forwards its feedback-context members to it, so the compiler
 * can hand out one context object while the attached one does the real message handling. The
 * attached context and an optional parent message cell are assigned afterwards through the
 * IFProgFeedbackContext properties, and the attached context must be assigned before most members
 * are used. The Log and LogDirect overloads that take no parent cell are the only ones that add
 * behaviour. When a parent cell is stored, they call the overload that accepts one, so new
 * messages are nested under that cell.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// No constructor sets any state, so a new instance has neither an attached context nor a
    /// parent cell. Only the ActiveMessageList getter and the Name property cope with that; every
    /// other forwarding member dereferences the attached context directly.
    /// </summary>
    public sealed class FProgFeedbackContext : IFeedbackContext, IFProgFeedbackContext
    {
        // Attached feedback context
        private IFeedbackContext m_AttachedFeedbackContext;
        // MessageCell of compile/make action which should be used as parent cell for all generated messages
        private IMessageCell m_ParentMessageCell;

        #region IFeedbackContext Members
        IMessageList IFeedbackContext.ActiveMessageList
        {
            // The null-conditional makes the getter return null when nothing is attached, while
            // the setter below dereferences the context and so needs it set.
            get => m_AttachedFeedbackContext?.ActiveMessageList;
            set => m_AttachedFeedbackContext.ActiveMessageList = value;
        }

        /// <summary>
        /// CreateMessageList, InitActiveMessageList and the flush, mass-log and view-registration
        /// members below are plain pass-throughs with no added behaviour.
        /// </summary>
        IMessageList IFeedbackContext.CreateMessageList()
        {
            return m_AttachedFeedbackContext.CreateMessageList();
        }
        void IFeedbackContext.FlushDelayed(IMessageCell messageCell,
            DisplayStrategy displayStrategy)
        {
            m_AttachedFeedbackContext.FlushDelayed(messageCell, displayStrategy);
        }
        void IFeedbackContext.FlushDelayed(DisplayStrategy displayStrategy)
        {
            m_AttachedFeedbackContext.FlushDelayed(displayStrategy);
        }
        bool IFeedbackContext.GetShallAddToMessageList(MessageClass messageClass)
        {
            return m_AttachedFeedbackContext.GetShallAddToMessageList(messageClass);
        }
        bool IFeedbackContext.GetShallDisplayMessageBox(MessageClass messageClass)
        {
            return m_AttachedFeedbackContext.GetShallDisplayMessageBox(messageClass);
        }
        IMessageList IFeedbackContext.InitActiveMessageList()
        {
            return m_AttachedFeedbackContext.InitActiveMessageList();
        }

        IBulkLoggingGate IFeedbackContext.CreateBulkLoggingGate()
        {
            return m_AttachedFeedbackContext.CreateBulkLoggingGate();
        }

        /// <summary>
        /// Returns the attached context's own subcontext, not a wrapper, so messages logged through
        /// that subcontext are not placed under ParentMessageCell.
        /// </summary>
        IFeedbackContext IFeedbackContext.CreateSubcontext()
        {
            return m_AttachedFeedbackContext.CreateSubcontext();
        }

        void IFeedbackContext.LanguageHasBeenSwitched()
        {
            m_AttachedFeedbackContext.LanguageHasBeenSwitched();
        }

        IMessageCell IFeedbackContext.LastMessage => m_AttachedFeedbackContext.LastMessage;

        /// <summary>
        /// The caller's parentCell and attributes are passed on unchanged, and the stored parent
        /// cell is not applied in this overload, even when the caller passes null.
        /// </summary>
        IMessageCell IFeedbackContext.Log(string serviceId, string messageId, DisplayStrategy displayStrategy,
            MessageCellParameters messageCellParameters, string[] attributes,
            IMessageCell parentCell)
        {
            return m_AttachedFeedbackContext.Log(serviceId, messageId, displayStrategy, messageCellParameters,
                attributes, parentCell);
        }

        IMessageCell IFeedbackContext.Log(string serviceId, string messageId, DisplayStrategy displayStrategy,
            MessageCellParameters parameters)
        {
            // Without a stored parent cell the call goes to the same short overload. With one, it
            // goes to the long overload with null attributes and the stored cell as parent, so the
            // message is nested under that cell.
            if (m_ParentMessageCell is null)
            {
                return m_AttachedFeedbackContext.Log(serviceId, messageId, displayStrategy, parameters);
            }

            return m_AttachedFeedbackContext.Log(serviceId, messageId, displayStrategy, parameters, null,
                m_ParentMessageCell);
        }

        /// <summary>
        /// Like the long Log overload, this one forwards the caller's parentCell as given and
        /// ignores the stored one.
        /// </summary>
        IMessageCell IFeedbackContext.LogDirect(MessageClass type, int serviceNumber,
            int feedbackNumber, MultiLanguageString coreText,
            MultiLanguageString detailedText, bool detailedTextContainsCoreinfo,
            ILocationNavigator messageOrigin, int helpId,
            string helpFile, bool doNotShowAgainCheckBox,
            MultiLanguageString checkboxLabel, string buttonCombination,
            int buttonDefault, int selectionIfInvisible,
            MultiLanguageString[] buttons, string[] attributes,
            IMessageCell parentCell)
        {
            return m_AttachedFeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText,
                detailedTextContainsCoreinfo, messageOrigin, helpId, helpFile, doNotShowAgainCheckBox, checkboxLabel,
                buttonCombination, buttonDefault, selectionIfInvisible, buttons, attributes, parentCell);
        }

        IMessageCell IFeedbackContext.LogDirect(MessageClass type, int serviceNumber,
            int feedbackNumber, MultiLanguageString coreText,
            MultiLanguageString detailedText, bool detailedTextContainsCoreinfo,
            ILocationNavigator messageOrigin, int helpId,
            string helpFile, bool doNotShowAgainCheckBox,
            MultiLanguageString checkboxLabel, string buttonCombination,
            int buttonDefault, int selectionIfInvisible,
            MultiLanguageString[] buttons)
        {
            // Same routing as the short Log overload: when a parent cell is stored, it is appended
            // after null attributes.
            if (m_ParentMessageCell is null)
            {
                return m_AttachedFeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText,
                    detailedText, detailedTextContainsCoreinfo, messageOrigin, helpId,
                    helpFile, doNotShowAgainCheckBox, checkboxLabel,
                    buttonCombination, buttonDefault, selectionIfInvisible,
                    buttons);
            }

            return m_AttachedFeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText,
                detailedTextContainsCoreinfo, messageOrigin, helpId,
                helpFile, doNotShowAgainCheckBox, checkboxLabel,
                buttonCombination, buttonDefault, selectionIfInvisible,
                buttons, null, m_ParentMessageCell);
        }

        IMessageCell IFeedbackContext.LogDirect(MessageClass type, int serviceNumber,
            int feedbackNumber, MultiLanguageString coreText,
            MultiLanguageString detailedText, bool detailedTextContainsCoreinfo,
            ILocationNavigator messageOrigin)
        {
            if (m_ParentMessageCell is null)
            {
                return m_AttachedFeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText,
                    detailedText, detailedTextContainsCoreinfo, messageOrigin);
            }

            // The short form carries no help or button data, so the long overload is filled with
            // neutral values: help id 0, no help file, no checkbox or label, button combination
            // "OK", default and invisible selection 0, no buttons or attributes, and the stored
            // cell as parent.
            return m_AttachedFeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText,
                detailedTextContainsCoreinfo, messageOrigin, 0,
                null, false, null,
                "OK", 0,
                0, null, null, m_ParentMessageCell);
        }

        string IFeedbackContext.Name
        {
            // With nothing attached, the getter returns an empty string and the setter discards
            // the value instead of throwing.
            get => m_AttachedFeedbackContext != null ? m_AttachedFeedbackContext.Name : string.Empty;

            set
            {
                if (m_AttachedFeedbackContext != null)
                {
                    m_AttachedFeedbackContext.Name = value;
                }
            }
        }

        void IFeedbackContext.RegisterMessageListView(IMessageListView messageListView)
        {
            m_AttachedFeedbackContext.RegisterMessageListView(messageListView);
        }
        void IFeedbackContext.SetShallAddToMessageList(bool newValue)
        {
            m_AttachedFeedbackContext.SetShallAddToMessageList(newValue);
        }
        void IFeedbackContext.SetShallAddToMessageList(MessageClass messageClass, bool newValue)
        {
            m_AttachedFeedbackContext.SetShallAddToMessageList(messageClass, newValue);
        }
        void IFeedbackContext.SetShallDisplayMessageBox(bool newValue)
        {
            m_AttachedFeedbackContext.SetShallDisplayMessageBox(newValue);
        }
        void IFeedbackContext.SetShallDisplayMessageBox(MessageClass messageClass, bool newValue)
        {
            m_AttachedFeedbackContext.SetShallDisplayMessageBox(messageClass, newValue);
        }

        void IFeedbackContext.SetTitle(string id, System.Type resourceClass, params object[] parameters)
        {
            m_AttachedFeedbackContext.SetTitle(id, resourceClass, parameters);
        }

        bool IFeedbackContext.SilentMode
        {
            get => m_AttachedFeedbackContext.SilentMode;
            set => m_AttachedFeedbackContext.SilentMode = value;
        }

        string IFeedbackContext.Title => m_AttachedFeedbackContext.Title;

        MultiLanguageString IFeedbackContext.TitleMultiLanguageString
        {
            get => m_AttachedFeedbackContext.TitleMultiLanguageString;
            set => m_AttachedFeedbackContext.TitleMultiLanguageString = value;
        }

        void IFeedbackContext.UnregisterMessageListView(IMessageListView messageListView)
        {
            m_AttachedFeedbackContext.UnregisterMessageListView(messageListView);
        }
        void IFeedbackContext.EndMassLog()
        {
            m_AttachedFeedbackContext.EndMassLog();
        }
        void IFeedbackContext.FlushMassLog()
        {
            m_AttachedFeedbackContext.FlushMassLog();
        }
        void IFeedbackContext.StartMassLog()
        {
            m_AttachedFeedbackContext.StartMassLog();
        }

        void IFeedbackContext.MakeMessageListViewsVisible()
        {
            m_AttachedFeedbackContext.MakeMessageListViewsVisible();
        }
        #endregion // IFeedbackContext Members

        #region IFProgFeedbackContext Members
        /// <summary>
        /// Assigning another context redirects every later forwarded call, and nothing is carried
        /// over from the previous one. Assigning null leaves only the null-tolerant members usable.
        /// </summary>
        IFeedbackContext IFProgFeedbackContext.AttachedFeedbackContext
        {
            get => m_AttachedFeedbackContext;
            set => m_AttachedFeedbackContext = value;
        }

        IMessageCell IFProgFeedbackContext.ParentMessageCell
        {
            // May stay null. The short Log and LogDirect overloads read it on each call, so a
            // change affects only messages logged afterwards.
            get => m_ParentMessageCell;
            set => m_ParentMessageCell = value;
        }
        #endregion // IFProgFeedbackContext Members

        // Dispose method doesn't anything
        public void Dispose()
        {
        }
    }
}
