/*
 * Tracks the user's choices in the failsafe part of the download dialog's load-message tree. From
 * them it derives which download variant applies and which follow-up messages matter.
 * CheckMessages climbs from the changed message to the category whose id the subclass supplies
 * through MessageId, and maps that category's selected combo item to a DownloadVariant. It then
 * sets the password, PLC-stop and safety-mode relevance flags, records any change in safety-mode
 * relevance, and hands over to the subclass through CheckMessagesCore. CheckCheckbox reacts to the
 * disable-safety-mode checkbox. CheckPassword compares the entered F-program password with the one
 * read from the device over a failsafe online connection. The constructor builds one updater per
 * variant up front. CreateUpdater raises DownloadVariantChangedHandler before it asks the subclass
 * for an updater.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    using Siemens.Automation.CommonServices.Persistence;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Tia.LoadService.Factories;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Exceptions;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Siemens.Welrator.Safety.Interface.Security;
    using Siemens.Welrator.Safety.Tia.Common.Utilities;
    using Siemens.Welrator.Safety.Interface.Security.Internal;
    using Siemens.Welrator.Safety.Interface.Utilities;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    internal abstract class LoadMessageChecker : ILoadMessageChecker
    {
        /// <summary>
        /// Last value parsed from the "DisableSafetyMode" message input, exposed through
        /// DisableSafetyMode.
        /// </summary>
        private bool m_DisableSafetyMode;
        /// <summary>
        /// Password captured by CheckPassword. IsPasswordCorrect reads it, so CheckPassword must
        /// store it before the comparison.
        /// </summary>
        private System.Security.SecureString m_SecurePassword;

        /// <summary>
        /// One updater per variant, filled by the constructor. NoAction and WithoutFailsafe each
        /// get their own no-download-action updater.
        /// </summary>
        protected IDictionary<DownloadVariant, LoadMessageUpdater> m_LoadMessageUpdaters;
        private readonly Siemens.Welrator.Safety.Tia.LoadService.Factories.ILoadServiceBLFactory m_DownloadServiceBLFactory;
        private readonly IPasswordManager m_PasswordManager;
        private readonly IFailsafeObjectFactory m_FObjectFactory;
        private readonly IFOnlineDlc m_FOnlineDlc;

        public delegate void DownloadVariantChangedEventHandler(Object sender, EventArgs e);

        public event DownloadVariantChangedEventHandler DownloadVariantChangedHandler;

        protected abstract string MessageId { get; }

        public DownloadVariant CurrentDownloadVariant { get; private set; }

        public bool PlcPasswordRelevantMessage { get; private set; }

        public bool PlcStopRelevantMessage { get; private set; }

        public bool CurrentSafetyModeRelevantMessage { get; private set; }

        /// <summary>
        /// CheckMessages only ever sets this to true when safety-mode relevance flips. A caller has
        /// to clear it after reacting to the change.
        /// </summary>
        public bool HasSafetyModeRelevantMessageChanged { get; set; }

        /// <summary>
        /// Safety-mode relevance from the previous CheckMessages call, kept to detect a change.
        /// </summary>
        private bool FormerSafetyModeRelevantMessage { get; set; }

        public bool DisableSafetyMode
        {
            get
            {
                return m_DisableSafetyMode;
            }
        }

        protected ILoadServiceData LoadServiceData { get; private set; }

        /// <summary>
        /// Target texts of the F-block messages currently ticked in selective mode. It holds no
        /// duplicates, persists across calls, and is cleared for NoAction and WithoutFailsafe.
        /// </summary>
        private IList<string> SelectiveFBlocksList { get; set; }

        protected LoadMessageChecker(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, IPasswordManager pwdManager, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc)
        {
            this.LoadServiceData = loadServiceData;
            m_DownloadServiceBLFactory = downloadFactory;
            m_PasswordManager = pwdManager;
            m_FObjectFactory = fObjectFactory;
            m_FOnlineDlc = fOnlineDlc;
            m_DisableSafetyMode = false;
            this.SelectiveFBlocksList = new List<string>();
            // Called last, because each factory method receives LoadServiceData, which must
            // already be assigned.
            this.CreateLoadMessageUpdaters();
        }
        /// <summary>
        /// Check the checkboxes in the tree
        /// </summary>
        /// <returns>true if an update of the UI is needed</returns>
        public bool CheckCheckbox(ILoadMessage loadMessage)
        {
            Boolean hasReadyForLoadChanged = false;

            // Only the safety-mode message is handled. Any other message returns false and changes
            // nothing.
            if (loadMessage.MessageId.Equals("DisableSafetyMode"))  // safetymode 
            {
                Boolean result;
                // TryParse leaves result false for input that is not "true" or "false", so
                // unparsable input counts as unticked.
                Boolean.TryParse(loadMessage.InputValue, out result);
                m_DisableSafetyMode = result;
                var formerValue = loadMessage.ReadyForLoad;
                // The status is overwritten only when the user has not chosen a PLC stop and the
                // stop option itself is not in an error state. Example: unticked gives Error,
                // ticked gives Ok.
                if (!this.IsPlcStopSetByUser(loadMessage) && !this.IsPlcStopRequired(loadMessage))
                {
                    loadMessage.ReadyForLoad = (!result) ? LoadMessageStatus.Error : LoadMessageStatus.Ok;
                }

                // Returns true only when the status actually changed, so the UI is refreshed only
                // when needed.
                hasReadyForLoadChanged = formerValue != loadMessage.ReadyForLoad;
            }
            return hasReadyForLoadChanged;
        }

        /// <summary>
        /// Takes the F-program password the user entered in the load message and compares it with the one on the
        /// device; the message is ready for load only when they match.
        /// </summary>
        public bool CheckPassword(ILoadMessage loadMessage)
        {
            // A message that is not a password message, or that carries no password, gives false
            // and leaves ReadyForLoad unchanged.
            if (!(loadMessage is ILoadMessagePassword passwordMessage) || passwordMessage.Password == null)
            {
                return false;
            }
            m_SecurePassword = passwordMessage.Password.Password;
            // Uses the online target of the load connection. A null target gives false, and the
            // status becomes Error.
            bool isCorrect = IsPasswordCorrect(this.LoadServiceData.LoadConnection.OnlineTarget);
            loadMessage.ReadyForLoad = isCorrect ? LoadMessageStatus.Ok : LoadMessageStatus.Error;
            return isCorrect;
        }

        /// <summary>
        /// Checks the Messages in dependence of the selection, whether F-Blocks are selected etc.
        /// </summary>
        public bool CheckMessages(ILoadMessage loadMessage)
        {
            if (loadMessage == null)
            {
                return false;
            }

            // The variant comes from the category's current combo selection, found by climbing
            // from the message that was passed in.
            this.CurrentDownloadVariant = this.GetDownloadVariantFromFailsafeCategory(loadMessage);
            switch (this.CurrentDownloadVariant)
            {
                case DownloadVariant.AllBlocks:
                    // In all-blocks mode, the password and the PLC stop are always relevant.
                    this.PlcPasswordRelevantMessage = true;
                    this.PlcStopRelevantMessage = true;
                    this.CurrentSafetyModeRelevantMessage = false;
                    break;
                case DownloadVariant.Consistent:
                    this.PlcPasswordRelevantMessage = false;
                    this.PlcStopRelevantMessage = false;
                    // Relevance is switched on when this message is a ticked F-block message, or
                    // when it is the consistent-download category with a ticked F-block beneath
                    // it. Example: "True" on FailsafeBlockDownload sets both flags. Boolean.Parse
                    // throws on non-boolean input.
                    if((this.IsFBlockLoadMessage(loadMessage) && Boolean.Parse(loadMessage.InputValue)) || this.IsFBlockPartOfDownload(loadMessage))
                    {
                        this.PlcPasswordRelevantMessage = true;
                        this.PlcStopRelevantMessage = true;
                    }
                    this.CurrentSafetyModeRelevantMessage = false;
                    break;
                case DownloadVariant.Selective:
                    // The list is updated first, so the flags reflect this change. Example:
                    // unticking the last F-block empties the list and turns off both password and
                    // safety-mode relevance.
                    this.UpadateSelectiveFBlocksList(loadMessage);
                    var isSelectiveBlocksListNotEmpty = this.SelectiveFBlocksList.Count > 0;
                    this.PlcPasswordRelevantMessage = isSelectiveBlocksListNotEmpty;
                    this.PlcStopRelevantMessage = false;
                    this.CurrentSafetyModeRelevantMessage = isSelectiveBlocksListNotEmpty;
                    break;
                case DownloadVariant.NoAction:
                case DownloadVariant.WithoutFailsafe:
                    // Clearing the list means a later switch back to Selective starts empty and is
                    // rebuilt as messages are checked.
                    this.SelectiveFBlocksList.Clear();
                    this.PlcPasswordRelevantMessage = false;
                    this.PlcStopRelevantMessage = false;
                    this.CurrentSafetyModeRelevantMessage = false;
                    break;
                default:
                    throw new InvalidEnumArgumentException("Downloadvariant unknown: " + this.CurrentDownloadVariant);
            }
            // Example: switching from AllBlocks to Selective with one ticked block makes current
            // true and former false, so the flag is set and the former value is updated.
            if (this.CurrentSafetyModeRelevantMessage != this.FormerSafetyModeRelevantMessage)
            {
                this.HasSafetyModeRelevantMessageChanged = true;
                this.FormerSafetyModeRelevantMessage = this.CurrentSafetyModeRelevantMessage;
            }

            return CheckMessagesCore(loadMessage, this.CurrentDownloadVariant);
        }

        private Boolean IsFBlockPartOfDownload(ILoadMessage loadMessage)
        {
            // Only a category line whose combo selection is consistent download is searched, two
            // levels deep: its sub-categories, then their messages. The first ticked F-block
            // message returns true.
            var ftCategory = loadMessage as ILoadMessageCategoryLine;
            if (ftCategory != null && ftCategory.SelectedComboboxItemText.ResourceId.Equals("ConsistentDownload"))
            {
                foreach (var comboCategory in ftCategory.LoadMessageList.OfType<ILoadMessageCategoryLine>())
                {
                    foreach (var block in comboCategory.LoadMessageList)
                    {
                        if (this.IsFBlockLoadMessage(block) && Boolean.Parse(block.InputValue))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        protected abstract Boolean CheckMessagesCore(ILoadMessage loadMessage, DownloadVariant downloadVariant);

        private void OnDownloadVariantChanged()
        {
            DownloadVariantChangedHandler?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The event fires before the updater is obtained, so subscribers run before the subclass
        /// creates it.
        /// </summary>
        protected LoadMessageUpdater CreateUpdater(DownloadVariant downloadVariant)
        {
            this.OnDownloadVariantChanged();
            return this.GetUpdaterCore(downloadVariant);
        }

        /// <summary>
        /// The default returns null. Subclasses override this to supply an updater.
        /// </summary>
        protected virtual LoadMessageUpdater GetUpdaterCore(DownloadVariant downloadVariant)
        {
            return null;
        }

        private void CreateLoadMessageUpdaters()
        {
            m_LoadMessageUpdaters = new Dictionary<DownloadVariant, LoadMessageUpdater>
                                            {
                                                { DownloadVariant.Consistent, m_DownloadServiceBLFactory.CreateConsistentDownloadUpdater(this.LoadServiceData) },
                                                { DownloadVariant.Selective, m_DownloadServiceBLFactory.CreateSelectiveDownloadUpdater(this.LoadServiceData) },
                                                { DownloadVariant.NoAction, m_DownloadServiceBLFactory.CreateNoDownloadActionUpdater(this.LoadServiceData) },
                                                { DownloadVariant.AllBlocks, m_DownloadServiceBLFactory.CreateDownloadAllBlocksUpdater(this.LoadServiceData) },
                                                { DownloadVariant.WithoutFailsafe, m_DownloadServiceBLFactory.CreateNoDownloadActionUpdater(this.LoadServiceData) }
                                            };
        }

        /// <summary>
        /// checks if the given message is the load request of a fblock
        /// </summary>
        /// <param name="msg">loadmessage</param>
        /// <returns>true if the loadmessage is the one from the f-blocks</returns>
        private Boolean IsFBlockLoadMessage(ILoadMessage msg)
        {
            // An F-block message has one of three ids: overwrite, download or delete. The match is
            // exact and case-sensitive.
            return (msg.MessageId.Equals("FailsafeBlockOverwrite") || msg.MessageId.Equals("FailsafeBlockDownload")
                || msg.MessageId.Equals("FailsafeBlockDelete"));
        }

        /// <summary>
        /// Finds wanted loadmessagecategory
        /// </summary>
        /// <returns>loadmessage with the wanted messageid</returns>
        private ILoadMessage GetFailsafeCategory(ILoadMessage loadMessage, String messageId)
        {
            // Checks the message and then its ancestors recursively for the id. The search ends
            // with null at a message without a parent, and that message itself is not compared.
            while (loadMessage.Parent != null)
            {
                if (loadMessage.MessageId.Equals(messageId))
                {
                    return loadMessage;
                }

               return GetFailsafeCategory(loadMessage.Parent, messageId);
            }
            return null;
        }
        /// <summary>
        /// Finds F-Program loadmessagecategory
        /// </summary>
        /// <returns>F-Program loadmessage</returns>
        private ILoadMessage GetFailsafeCategory(ILoadMessage loadMessage)
        {
            return this.GetFailsafeCategory(loadMessage, this.MessageId);
        }

        /// <summary>
        /// Recursive. A ticked F-block message adds its TargetText and an unticked one removes it.
        /// A category whose selection is selective download recurses into the messages of its
        /// sub-categories. Any other message is ignored.
        /// </summary>
        private void UpadateSelectiveFBlocksList(ILoadMessage loadMessage)
        {
            //block
            if (this.IsFBlockLoadMessage(loadMessage))
            {
                if (Boolean.Parse(loadMessage.InputValue))
                {
                    if (!this.SelectiveFBlocksList.Contains(loadMessage.TargetText))
                    {
                        this.SelectiveFBlocksList.Add(loadMessage.TargetText);
                    }
                }
                else
                {
                    if (this.SelectiveFBlocksList.Contains(loadMessage.TargetText))
                    {
                        this.SelectiveFBlocksList.Remove(loadMessage.TargetText);
                    }
                }
            }
            else if (loadMessage.SelectedComboboxItemText.ResourceId.Equals("SelectionDownload"))
            {
                foreach (var comboCategory in loadMessage.LoadMessageList.OfType<ILoadMessageCategoryLine>())
                {
                    foreach (var block in comboCategory.LoadMessageList)
                    {
                        this.UpadateSelectiveFBlocksList(block);
                    }
                }
            }
        }

        /// <summary>
        /// Filter Failsafecategory with selecteditem
        /// </summary>
        /// <returns>selected download var</returns>
        private DownloadVariant GetDownloadVariantFromFailsafeCategory(ILoadMessage loadMessage)
        {
            // No matching category means there is no failsafe part, which gives WithoutFailsafe.
            // An unrecognised combo selection gives NoAction.
            var downloadVariantCategory = this.GetFailsafeCategory(loadMessage);

            if (downloadVariantCategory == null)
            {
                return DownloadVariant.WithoutFailsafe;
            }

            if (downloadVariantCategory.SelectedComboboxItemText.ResourceId.Equals("SelectionDownload"))
            {
                return DownloadVariant.Selective;
            }

            if (downloadVariantCategory.SelectedComboboxItemText.ResourceId.Equals("ConsistentDownload"))
            {
                return DownloadVariant.Consistent;
            }

            if (downloadVariantCategory.SelectedComboboxItemText.ResourceId.Equals("DownloadAllBlocks"))
            {
                return DownloadVariant.AllBlocks;
            }

            return DownloadVariant.NoAction;
        }

        private Boolean IsPlcStopSetByUser(ILoadMessage loadMessage)
        {
            // Looks two levels up for the "StopModules" category. A selected item index of 1
            // counts as a stop chosen by the user.
            foreach (var downloadOptionCategory in loadMessage.Parent.Parent.LoadMessageList.OfType<ILoadMessageCategoryLine>())
            {
                if (downloadOptionCategory.MessageId.Equals("StopModules"))
                {
                    return downloadOptionCategory.SelectedComboBoxItem == 1;
                }
            }
            return false;
        }

        private Boolean IsPlcStopRequired(ILoadMessage loadMessage)
        {
            foreach (var downloadOptionCategory in loadMessage.Parent.Parent.LoadMessageList.OfType<ILoadMessageCategoryLine>())
            {
                if (downloadOptionCategory.MessageId.Equals("StopModules"))
                {
                    // A stop counts as required when the StopModules status is neither Ok nor
                    // Warning, for example Error.
                    return downloadOptionCategory.ReadyForLoad != LoadMessageStatus.Ok && downloadOptionCategory.ReadyForLoad != LoadMessageStatus.Warning;
                }
            }
            return false;
        }

        private ILoadMessage GetDisableSafetyModeMessage(ILoadMessage loadMessage)
        {
            var failsafeDownloadCategory = loadMessage.Parent as ILoadMessageCategoryLine;
            if (failsafeDownloadCategory != null)
            {
                foreach (var message in failsafeDownloadCategory.LoadMessageList)
                {
                    if (message.MessageId.Equals("DisableSafetyMode"))
                    {
                        return message;
                    }
                }
            }

            return null;
        }

        private Boolean IsPasswordCorrect(ICoreObject target)
        {
            // A null target gives false before any connection is opened.
            if (target == null)
            {
                return false;
            }

            IFailsafeConnection fConnection;
            // Failing to get or create a failsafe load connection throws instead of returning
            // false.
            if (!m_FOnlineDlc.TryGetOrCreateLoadConnection(this.LoadServiceData.LoadConnection, out fConnection))
            {
                throw new InvalidOperationException("Cannot create a failsafe load connection.");
            }

            IFailsafeOnlineService onlineService = m_FOnlineDlc.GetOrCreateFailsafeOnlineService(fConnection);

            if (onlineService == null)
            {
                return false;
            }
            IFOnlinePasswordUtilities onlinePasswordUtilities = null;
            // FOnlineConnectionException is caught, which leaves the utilities null so that the
            // method returns false.
            try
            {
                onlinePasswordUtilities = onlineService.GetOnlineFPasswordUtilities();
            }
            catch (FOnlineConnectionException)
            {
            }
            
            // Temporary connections are closed whether or not the utilities were obtained, and
            // before the comparison.
            onlineService.CloseTemporaryConnections();

            if (onlinePasswordUtilities == null)
            {
                return false;
            }

            IUnspecificOnlineCpu cpu = m_FObjectFactory.Create<IUnspecificOnlineCpu>(target);

            // The stored password is converted to a plain string and passed, with the CPU's IsPlus
            // flag, to the password manager. Its result is compared with Equals against the
            // F-program password read from the device.
            return m_PasswordManager.CreatePassword(Convertion.ConvertToUnsecrureString(m_SecurePassword), cpu.TypeInformation.IsPlus, false).Equals(onlinePasswordUtilities.GetFProgramPasswordFromDevice(/*isAppData*/true));
        }
    }
}
