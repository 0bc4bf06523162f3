/*
 * Provides an IFeedbackContext that only collects logged messages into an RseMessageList and
 * ignores display, mass-logging and view requests. Subcontexts share their parent's active list,
 * so everything logged through a context tree ends up in one list. The four-argument Log also
 * records whether a "BL_PARSE_1103" message named "SFCW51" as its second parameter, and
 * BL_PARSE_1103BlockSFCW51doesnotexist reports that.
 */
namespace Siemens.Welrator.RSE.Logic.BusinessLogic
{
    using Siemens.Automation.Basics;
    using System;
    using Siemens.Automation.CommonServices;
    using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;
    using Siemens.Welrator.Rse.Logic.Adapter;

    internal class RseFeedbackContext : IFeedbackContext
    {
        /// <summary>
        /// The flag is set only by the four-argument Log and nothing in this class sets it back to
        /// false. Each subcontext starts with its own flag at false, so a flag set in a subcontext
        /// is not visible on the parent.
        /// </summary>
        private bool m_xBL_PARSE_1103BlockSFCW51doesnotexist = false;

        public bool BL_PARSE_1103BlockSFCW51doesnotexist()
        {
            return m_xBL_PARSE_1103BlockSFCW51doesnotexist;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public RseFeedbackContext()
        {
            m_xBL_PARSE_1103BlockSFCW51doesnotexist = false;
            this.ActiveMessageList = new RseMessageList();
        }

        /// <summary>
        /// The subcontext holds the same list object as its parent, so adding to or clearing either
        /// one affects both.
        /// </summary>
        private RseFeedbackContext(RseFeedbackContext parentFeedbackContext)
        {
            m_xBL_PARSE_1103BlockSFCW51doesnotexist = false;
            this.ActiveMessageList = parentFeedbackContext.ActiveMessageList;
        }

        /// <summary>
        /// Returns null, so callers must not expect a gate from this context.
        /// </summary>
        public IBulkLoggingGate CreateBulkLoggingGate()
        {
            return null;
        }

        /// <summary>
        /// Returns a new, separate list that is not connected to ActiveMessageList.
        /// </summary>
        public IMessageList CreateMessageList()
        {
            return new RseMessageList();
        }

        public IFeedbackContext CreateSubcontext()
        {
            return new RseFeedbackContext(this);
        }

        public void EndMassLog()
        {
        }

        public void FlushDelayed(IMessageCell messageCell, DisplayStrategy displayStrategy)
        {
        }

        public void FlushDelayed(DisplayStrategy displayStrategy)
        {
        }

        public void FlushMassLog()
        {
        }

        /// <summary>
        /// Returns true for every message class; the setters further down do not change this.
        /// </summary>
        public bool GetShallAddToMessageList(MessageClass messageClass)
        {
            return true;
        }

        public bool GetShallDisplayMessageBox(MessageClass messageClass)
        {
            return true;
        }

        /// <summary>
        /// Clearing the shared list also empties it for the parent and for every subcontext that
        /// holds the same list.
        /// </summary>
        public IMessageList InitActiveMessageList()
        {
            this.ActiveMessageList.Clear();
            return this.ActiveMessageList;
        }

        public void LanguageHasBeenSwitched()
        {
        }

        public IMessageList ActiveMessageList { get; set; }

        /// <summary>
        /// Returns the cell at the highest index, or null when the list is empty; after an Insert
        /// at a lower index, this cell is not necessarily the newest one.
        /// </summary>
        public IMessageCell LastMessage
        {
            get
            {
                IMessageCell msgCell = null;
                if (this.ActiveMessageList.Count > 0)
                {
                    msgCell = this.ActiveMessageList[this.ActiveMessageList.Count - 1];
                }
                return msgCell;
            }
        }

        /// <summary>
        /// Every cell created here is appended to the active list, whatever its display strategy.
        /// </summary>
        public IMessageCell Log(string serviceId, string messageId, DisplayStrategy displayStrategy,
            MessageCellParameters messageCellParameters, string[] attributes, IMessageCell parentCell)
        {
            IMessageCell MsgCellRes = new RseMessageCell(serviceId, messageId, displayStrategy, messageCellParameters, attributes, parentCell);


            this.ActiveMessageList.Add(MsgCellRes);
            return MsgCellRes;
        }

        public IMessageCell Log(string serviceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters parameters)
        {
            // Example: messageId "BL_PARSE_1103" with parameters whose second entry prints as
            // "SFCW51" sets the flag. Fewer than two parameters, a null entry or any other text
            // leaves the flag unchanged.
            if (DnnModule.EqualWithInvariantCulture("BL_PARSE_1103", messageId))
            {
                if (parameters != null)
                {
                    object[] arrParameters = parameters.GetParameters();
                    if (arrParameters != null)
                    {
                        if (arrParameters.Length > 1)
                        {
                            object objSFCWxx = arrParameters[1];
                            if (objSFCWxx != null)
                            {
                                //Note: objSFCWxx.GetType() == {System.String}
                                if (DnnModule.EqualWithInvariantCulture("SFCW51", objSFCWxx.ToString()))
                                {
                                    m_xBL_PARSE_1103BlockSFCW51doesnotexist = true;
                                }
                            }
                        }
                    }
                }
            }
            // The message is logged in every case, with no attributes and no parent cell, whether
            // or not the flag was set.
            return Log(serviceId, messageId, displayStrategy, parameters, null, null);
        }

        /// <summary>
        /// Builds a cell from the context's Title and the given texts. It casts buttonDefault and
        /// selectionIfInvisible to ConfirmationResult values, passes MessageBoxButtons as 0, and
        /// appends the cell to the active list.
        /// </summary>
        public IMessageCell LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText, MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin, int helpId, string helpFile, bool doNotShowAgainCheckBox, MultiLanguageString checkboxLabel, string buttonCombination, int buttonDefault, int selectionIfInvisible, MultiLanguageString[] buttons, string[] attributes, IMessageCell parentCell)
        {
            IMessageCell msgCellRes = new RseMessageCell(this.Title, type, serviceNumber, feedbackNumber, coreText, detailedText, detailedText, detailedTextContainsCoreinfo, messageOrigin, helpId, helpFile, doNotShowAgainCheckBox, checkboxLabel, (FeedbackService.ConfirmationResult)buttonDefault, (FeedbackService.ConfirmationResult)selectionIfInvisible, (FeedbackService.MessageBoxButtons)0);

            this.ActiveMessageList.Add(msgCellRes);
            return msgCellRes;
        }

        public IMessageCell LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText, MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin, int helpId, string helpFile, bool doNotShowAgainCheckBox, MultiLanguageString checkboxLabel, string buttonCombination, int buttonDefault, int selectionIfInvisible, MultiLanguageString[] buttons)
        {
            return LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, messageOrigin, helpId, helpFile, doNotShowAgainCheckBox, checkboxLabel, buttonCombination, buttonDefault, selectionIfInvisible, buttons, null, null);
        }

        /// <summary>
        /// Fills in defaults: help id 0, an empty help file, the don't-show-again box set, no
        /// checkbox label or buttons, and both confirmation values set to 0.
        /// </summary>
        public IMessageCell LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText, MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin)
        {
            return LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, messageOrigin, 0, "", true, null, "", 0, 0, null, null, null);
        }

        /// <summary>
        /// This member and the void members after it down to UnregisterMessageListView do nothing,
        /// so message list views, titles and mass logging have no effect in this context.
        /// </summary>
        public void MakeMessageListViewsVisible()
        {
        }

        public void RegisterMessageListView(IMessageListView messageListView)
        {
        }

        public void SetShallAddToMessageList(bool newValue)
        {
        }

        public void SetShallAddToMessageList(MessageClass messageClass, bool newValue)
        {
        }

        public void SetShallDisplayMessageBox(bool newValue)
        {
        }

        public void SetShallDisplayMessageBox(MessageClass messageClass, bool newValue)
        {
        }

        public void SetTitle(string id, Type resourceClass, params object[] parameters)
        {
        }

        public void StartMassLog()
        {
        }

        public void UnregisterMessageListView(IMessageListView messageListView)
        {
        }

        public bool SilentMode { get; set; }

        /// <summary>
        /// The private setter is not called in this class, so Title keeps its default value.
        /// </summary>
        public string Title { get; private set; }

        public MultiLanguageString TitleMultiLanguageString { get; set; }

        public string Name { get; set; }

        public void Dispose()
        {
            // There is nothing to do here ...
        }
    }
}
