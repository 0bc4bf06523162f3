/*
 * Holds the data of one feedback message as an IMessageCell: its identity, message class, texts,
 * help and button settings, and the user's answers to it. Each constructor fills a different
 * subset of fields, and most properties have private setters, so the constructors fix that data.
 * The public-key constructor stores service and message ids, a display strategy, caller
 * parameters, attribute strings and a parent cell. The internal constructors chain so that each
 * adds fields on top of the previous one. Only a few properties, such as Result, UserInput and the
 * display flags, can be changed by callers after construction.
 */
namespace Siemens.Welrator.RSE.Logic.BusinessLogic
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;

    /// <summary>Represents messages created by RSE Server</summary>
    internal class RseMessageCell : IMessageCell
    {
        #region Fields
        /// <summary>
        /// Backing fields for the properties of the same name below; they keep the language
        /// defaults (false, 0, null) unless a constructor or a public setter assigns them.
        /// </summary>
        private bool alreadyDisplayed;

        private bool alreadyDisplayedInMessageBox;

        /// <summary>
        /// Plain strings matched by GetAttribute; null when the public constructor receives no
        /// attributes or another constructor is used.
        /// </summary>
        private string[] attributeList;

        private FeedbackService.ConfirmationResult autoButton;

        private int buttonCount;

        private FeedbackService.MessageBoxButtons buttons;

        private IMessageList childrenMessage;

        private MessageClass collectFeedbackMessageClass;

        private FeedbackService.ConfirmationResult confirmationResult;

        private int defaultButton;

        private FeedbackService.ConfirmationResult defaultResult;

        private MultiLanguageString detailButtonText;

        private string detailButtonTextString;

        private MultiLanguageString detailText;

        private string detailTextString;

        private bool detailedTextContainsCoreInfo;

        private bool detailsButton;

        private MultiLanguageString displayAgainCheckLabelText;

        private string displayAgainCheckLabelTextString;

        private bool displayAgainCheckValue;

        /// <summary>
        /// Copied from MessageCellParameters.GetParameters() in the public constructor; stays null
        /// when no parameters object is given.
        /// </summary>
        private object[] dynamicParameters;

        private int errorCount;

        private MessageClass feedbackMessageClass;

        private bool hasDisplayAgainCheck;

        private bool hasUserInput;

        private MultiLanguageString helpButtonText;

        private string helpButtonTextString;

        private string helpFile;

        private int helpId;

        /// <summary>
        /// Built from the service and feedback numbers in the internal constructor chain; the
        /// public constructor leaves it at its default.
        /// </summary>
        private FeedbackId id;

        private DateTime localTimestamp;

        private ILocationNavigator locationNavigator;

        private string messageListViewText;

        private int messageNumber;

        private IMessageCell parentMessage;

        /// <summary>
        /// Starts explicitly as null, so a caller can tell that no result has been assigned yet.
        /// </summary>
        private string result = null;

        private int resultIndex;

        private MultiLanguageString secondaryText;

        private int selectionIfInvisibleButton;

        private long sequentialNumber;

        private int serviceNumber;

        private MultiLanguageString text;

        private string textString;

        /// <summary>
        /// Set to DateTime.UtcNow, so it is a UTC time and not local time.
        /// </summary>
        private DateTime timestamp;

        private MultiLanguageString title;

        private string titleString;

        private string userInput;

        private MultiLanguageString userInputLabel;

        private string userInputLabelString;

        private string username;

        private int warningCount;

        #endregion

        /// <summary>
        /// One of the few properties with a public setter, so code holding the cell can mark it as
        /// shown after construction.
        /// </summary>
        public bool AlreadyDisplayed
        {
            get
            {
                return this.alreadyDisplayed;
            }

            set
            {
                this.alreadyDisplayed = value;
            }
        }

        public bool AlreadyDisplayedInMessageBox
        {
            get
            {
                return this.alreadyDisplayedInMessageBox;
            }

            set
            {
                this.alreadyDisplayedInMessageBox = value;
            }
        }

        public string[] AttributeList
        {
            get
            {
                return this.attributeList;
            }

            private set
            {
                this.attributeList = value;
            }
        }

        public FeedbackService.ConfirmationResult AutoButton
        {
            get
            {
                return this.autoButton;
            }

            private set
            {
                this.autoButton = value;
            }
        }

        public int ButtonCount
        {
            get
            {
                return this.buttonCount;
            }

            private set
            {
                this.buttonCount = value;
            }
        }

        public FeedbackService.MessageBoxButtons Buttons
        {
            get
            {
                return this.buttons;
            }

            private set
            {
                this.buttons = value;
            }
        }

        public IMessageList ChildrenMessage
        {
            get
            {
                return this.childrenMessage;
            }

            private set
            {
                this.childrenMessage = value;
            }
        }

        public MessageClass CollectFeedbackMessageClass
        {
            get
            {
                return this.collectFeedbackMessageClass;
            }

            private set
            {
                this.collectFeedbackMessageClass = value;
            }
        }

        public FeedbackService.ConfirmationResult ConfirmationResult
        {
            get
            {
                return this.confirmationResult;
            }

            private set
            {
                this.confirmationResult = value;
            }
        }

        public int DefaultButton
        {
            get
            {
                return this.defaultButton;
            }

            private set
            {
                this.defaultButton = value;
            }
        }

        public FeedbackService.ConfirmationResult DefaultResult
        {
            get
            {
                return this.defaultResult;
            }

            private set
            {
                this.defaultResult = value;
            }
        }

        public MultiLanguageString DetailButtonText
        {
            get
            {
                return this.detailButtonText;
            }

            private set
            {
                this.detailButtonText = value;
            }
        }

        public string DetailButtonTextString
        {
            get
            {
                return this.detailButtonTextString;
            }

            private set
            {
                this.detailButtonTextString = value;
            }
        }

        public MultiLanguageString DetailText
        {
            get
            {
                return this.detailText;
            }

            private set
            {
                this.detailText = value;
            }
        }

        public string DetailTextString
        {
            get
            {
                return this.detailTextString;
            }

            private set
            {
                this.detailTextString = value;
            }
        }

        public bool DetailedTextContainsCoreInfo
        {
            get
            {
                return this.detailedTextContainsCoreInfo;
            }

            private set
            {
                this.detailedTextContainsCoreInfo = value;
            }
        }

        /// <summary>
        /// Public setter, unlike the other detail-related properties, which only the constructors
        /// can fill.
        /// </summary>
        public bool DetailsButton
        {
            get
            {
                return this.detailsButton;
            }

            set
            {
                this.detailsButton = value;
            }
        }

        public MultiLanguageString DisplayAgainCheckLabelText
        {
            get
            {
                return this.displayAgainCheckLabelText;
            }

            private set
            {
                this.displayAgainCheckLabelText = value;
            }
        }

        public string DisplayAgainCheckLabelTextString
        {
            get
            {
                return this.displayAgainCheckLabelTextString;
            }

            private set
            {
                this.displayAgainCheckLabelTextString = value;
            }
        }

        /// <summary>
        /// Starts from MessageCellParameters.DoNotDisplayAgainChecked in the public constructor,
        /// and callers can overwrite it later through this setter.
        /// </summary>
        public bool DisplayAgainCheckValue
        {
            get
            {
                return this.displayAgainCheckValue;
            }

            set
            {
                this.displayAgainCheckValue = value;
            }
        }

        public object[] DynamicParameters
        {
            get
            {
                return this.dynamicParameters;
            }

            private set
            {
                this.dynamicParameters = value;
            }
        }

        public int ErrorCount
        {
            get
            {
                return this.errorCount;
            }

            private set
            {
                this.errorCount = value;
            }
        }

        public MessageClass FeedbackMessageClass
        {
            get
            {
                return this.feedbackMessageClass;
            }

            private set
            {
                this.feedbackMessageClass = value;
            }
        }

        public bool HasDisplayAgainCheck
        {
            get
            {
                return this.hasDisplayAgainCheck;
            }

            private set
            {
                this.hasDisplayAgainCheck = value;
            }
        }

        public bool HasUserInput
        {
            get
            {
                return this.hasUserInput;
            }

            private set
            {
                this.hasUserInput = value;
            }
        }

        public MultiLanguageString HelpButtonText
        {
            get
            {
                return this.helpButtonText;
            }

            private set
            {
                this.helpButtonText = value;
            }
        }

        public string HelpButtonTextString
        {
            get
            {
                return this.helpButtonTextString;
            }

            private set
            {
                this.helpButtonTextString = value;
            }
        }

        public string HelpFile
        {
            get
            {
                return this.helpFile;
            }

            private set
            {
                this.helpFile = value;
            }
        }

        public int HelpId
        {
            get
            {
                return this.helpId;
            }

            private set
            {
                this.helpId = value;
            }
        }

        /// <summary>
        ///   Returns the unique id of a Feedback message (Message cell).
        /// </summary>
        public FeedbackId Id
        {
            get
            {
                return this.id;
            }

            private set
            {
                this.id = value;
            }
        }

        public DateTime LocalTimestamp
        {
            get
            {
                return this.localTimestamp;
            }

            private set
            {
                this.localTimestamp = value;
            }
        }

        /// <summary>
        /// Settable from outside, and also filled either from MessageCellParameters or from the
        /// messageOrigin argument, depending on the constructor.
        /// </summary>
        public ILocationNavigator LocationNavigator
        {
            get
            {
                return this.locationNavigator;
            }

            set
            {
                this.locationNavigator = value;
            }
        }

        public string MessageListViewText
        {
            get
            {
                return this.messageListViewText;
            }

            private set
            {
                this.messageListViewText = value;
            }
        }

        public int MessageNumber
        {
            get
            {
                return this.messageNumber;
            }

            private set
            {
                this.messageNumber = value;
            }
        }

        public IMessageCell ParentMessage
        {
            get
            {
                return this.parentMessage;
            }

            private set
            {
                this.parentMessage = value;
            }
        }

        /// <summary>
        /// Public setter so the chosen answer can be stored on the cell after it is created; null
        /// until then.
        /// </summary>
        public string Result
        {
            get
            {
                return this.result;
            }

            set
            {
                this.result = value;
            }
        }

        /// <summary>
        /// Writable together with Result; no code here keeps the two consistent, so callers must
        /// set both.
        /// </summary>
        public int ResultIndex
        {
            get
            {
                return this.resultIndex;
            }

            set
            {
                this.resultIndex = value;
            }
        }

        public MultiLanguageString SecondaryText
        {
            get
            {
                return this.secondaryText;
            }

            private set
            {
                this.secondaryText = value;
            }
        }

        public int SelectionIfInvisibleButton
        {
            get
            {
                return this.selectionIfInvisibleButton;
            }

            private set
            {
                this.selectionIfInvisibleButton = value;
            }
        }

        public long SequentialNumber
        {
            get
            {
                return this.sequentialNumber;
            }

            private set
            {
                this.sequentialNumber = value;
            }
        }

        public int ServiceNumber
        {
            get
            {
                return this.serviceNumber;
            }

            private set
            {
                this.serviceNumber = value;
            }
        }

        public MultiLanguageString Text
        {
            get
            {
                return this.text;
            }

            private set
            {
                this.text = value;
            }
        }

        public string TextString
        {
            get
            {
                return this.textString;
            }

            private set
            {
                this.textString = value;
            }
        }

        public DateTime Timestamp
        {
            get
            {
                return this.timestamp;
            }

            private set
            {
                this.timestamp = value;
            }
        }

        public MultiLanguageString Title
        {
            get
            {
                return this.title;
            }

            private set
            {
                this.title = value;
            }
        }

        public string TitleString
        {
            get
            {
                return this.titleString;
            }

            private set
            {
                this.titleString = value;
            }
        }

        /// <summary>
        /// Filled from MessageCellParameters.UserInput in the public constructor and writable
        /// afterwards, so a caller can replace the initial value with the user's entry.
        /// </summary>
        public string UserInput
        {
            get
            {
                return this.userInput;
            }

            set
            {
                this.userInput = value;
            }
        }

        public MultiLanguageString UserInputLabel
        {
            get
            {
                return this.userInputLabel;
            }

            private set
            {
                this.userInputLabel = value;
            }
        }

        public string UserInputLabelString
        {
            get
            {
                return this.userInputLabelString;
            }

            private set
            {
                this.userInputLabelString = value;
            }
        }

        public string Username
        {
            get
            {
                return this.username;
            }

            private set
            {
                this.username = value;
            }
        }

        public int WarningCount
        {
            get
            {
                return this.warningCount;
            }

            private set
            {
                this.warningCount = value;
            }
        }

        /// <summary>
        /// Set only by the public constructor; the internal constructors leave it null.
        /// </summary>
        public string ServiceId { get; private set; }

        public string MessageId { get; private set; }

        /// <summary>
        /// Stored from the public constructor; the internal constructor chain leaves it at the
        /// enum's default value.
        /// </summary>
        public DisplayStrategy DisplayStrategy { get; private set; }

        #region Constructors and Destructors

        /// <summary>
        /// Keeps the ids and the display strategy without parsing them, so Id, Timestamp and
        /// Username stay at their defaults on this path. The four parameter-derived fields are
        /// copied only when messageCellParameters is not null. Otherwise DynamicParameters,
        /// LocationNavigator and UserInput stay null and DisplayAgainCheckValue stays false.
        /// Attributes and parentCell are kept as references, so later changes to the caller's array
        /// show through AttributeList and GetAttribute.
        /// </summary>
        public RseMessageCell(string serviceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters messageCellParameters, string[] attributes, IMessageCell parentCell)
        {
            ServiceId = serviceId;
            MessageId = messageId;
            DisplayStrategy = displayStrategy;

            // Guard so that a caller without parameters can still build a cell; every field below
            // it stays at its default in that case.
            if (messageCellParameters != null)
            {
                this.dynamicParameters = messageCellParameters.GetParameters();
                this.displayAgainCheckValue = messageCellParameters.DoNotDisplayAgainChecked;
                this.locationNavigator = messageCellParameters.LocationNavigator;
                this.userInput = messageCellParameters.UserInput;
            }

            // Assigned outside the null check, so attributes and the parent are kept even without
            // parameters.
            this.attributeList = attributes;
            this.parentMessage = parentCell;
        }

        /// <summary>Initializes a new instance of the <see langword="class" /> MessageCell.</summary>
        internal RseMessageCell(MessageClass messageClass, FeedbackId feedbackId, int serviceNumber, MultiLanguageString title)
        {
            // Base of the internal chain; every internal constructor ends up running these
            // assignments first.
            this.Id = feedbackId;
            this.ServiceNumber = serviceNumber;
            this.FeedbackMessageClass = messageClass;
            this.Title = title;
            // Taken at construction, so it records when the cell was created rather than when it
            // is shown.
            this.Timestamp = DateTime.UtcNow;
            // Records the name returned by SystemInfoProvider at creation time.
            this.Username = SystemInfoProvider.GetUserName();
        }

        /// <summary>Initializes a new instance of the <see langword="class" /> MessageCell.</summary>
        internal RseMessageCell(MultiLanguageString title, MessageClass messageClass, int serviceNumber,int feedbackNumber, MultiLanguageString coreText, MultiLanguageString detailedText, MultiLanguageString secondaryText,bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin): this(messageClass, new FeedbackId(serviceNumber.ToString(CultureInfo.InvariantCulture), feedbackNumber.ToString(CultureInfo.InvariantCulture)), serviceNumber, title)
        {
            this.Text = coreText;
            this.DetailText = detailedText;
            this.SecondaryText = secondaryText;
            this.DetailedTextContainsCoreInfo = detailedTextContainsCoreinfo;
            // messageOrigin becomes the LocationNavigator that a caller can later replace through
            // the public setter.
            this.LocationNavigator = messageOrigin;
        }

        /// <summary>Initializes a new instance of the <see langword="class" /> MessageCell.</summary>
        internal RseMessageCell(MultiLanguageString title, MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText, MultiLanguageString detailedText, MultiLanguageString secondaryText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin, int helpId, string helpFile, bool doNotShowAgainCheckBox, MultiLanguageString checkBoxLabel, Automation.CommonServices.FeedbackService.ConfirmationResult buttonDefault, Automation.CommonServices.FeedbackService.ConfirmationResult selectionIfInvisible, Automation.CommonServices.FeedbackService.MessageBoxButtons buttons) : this(title, type, serviceNumber, feedbackNumber, coreText, detailedText, secondaryText, detailedTextContainsCoreinfo, messageOrigin)
        {
            this.HelpId = helpId;
            this.HelpFile = helpFile;
            // The checkbox label is stored only as a MultiLanguageString;
            // DisplayAgainCheckLabelTextString is not derived from it here.
            this.HasDisplayAgainCheck = doNotShowAgainCheckBox;
            this.DisplayAgainCheckLabelText = checkBoxLabel;
            this.ConfirmationResult = selectionIfInvisible;
            this.DefaultResult = buttonDefault;
            this.Buttons = buttons;
        }
        #endregion

        public bool ExportToFile(FileStream fileStream)
        {
            return true;
        }

        public bool ExportToFile(XmlTextWriter xmlWriter)
        {
            return true;
        }

        public void FlushDelayed(IFeedbackContext context, DisplayStrategy displayStrategy)
        {
        }

        /// <summary>
        /// Calls through the IMessageCell interface always pass DisplayStrategy.Delayed, not the
        /// strategy stored in this cell's DisplayStrategy property.
        /// </summary>
        void IMessageCell.FlushDelayed(IFeedbackContext context) => this.FlushDelayed(context, DisplayStrategy.Delayed);

        /// <summary>
        /// Returns the matching attribute string itself, so the result is either null or text equal
        /// to key, and callers only learn whether the key is present. A null attribute list returns
        /// null. A null key never matches and also gives null. The comparison uses the invariant
        /// culture and is case-sensitive, so "Mode" does not match "mode". With duplicate entries,
        /// the first match is returned.
        /// </summary>
        public object GetAttribute(string key)
        {
            if (attributeList == null)
            {
                return null;
            }

            // Linear scan in array order; the first equal entry ends the search.
            foreach (string attribute in attributeList)
            {
                if (attribute.Equals(key, StringComparison.InvariantCulture))
                {
                    return attribute;
                }
            }
            return null;
        }

        #region IButton Members

        public int GetButtonIndex(string buttonResourceId)
        {
            return 0;
        }

        public string GetButtonResourceId(string buttonText)
        {
            return string.Empty;
        }

        public string GetButtonResourceId(int index)
        {
            return string.Empty;
        }

        public MultiLanguageString GetButtonText(int index)
        {
            return null;
        }

        public MultiLanguageString GetButtonText(string resourceId)
        {
            return null;
        }

        public MultiLanguageString[] GetButtonTexts()
        {
            return null;
        }

        public string[] GetButtonTextsString()
        {
            return new string[0];
        }

        public string GetButtonTextString(int index)
        {
            return "";
        }

        public string GetButtonTextString(string resourceId)
        {
            return "";
        }
        #endregion
    }
}
