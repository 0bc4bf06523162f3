/*
 * Keeps the load dialog's messages for failsafe blocks in step with the user's checkbox choices.
 * Update walks a message, or its categories, and passes each leaf message to the subclass's
 * UpdateLoadMessage. That method can call SetInstruction to turn the checkbox state into a load
 * behavior on the attached DownloadBlockDefinition, and CheckForConsistentDownload to pick the
 * message status. A developer setting, when present, can switch off the loadable-binary check.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using NotNull = global::JetBrains.Annotations.NotNullAttribute;
using CanBeNull = global::JetBrains.Annotations.CanBeNullAttribute;
using ChangeState = global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class LoadMessageUpdater
    {
        public delegate void FireLoadInstructionChanged();

        [NotNull] private readonly IFailsafeObjectFactory m_FObjectFactory;

        [NotNull]
        protected ILoadServiceData LoadServiceData { get; }

        #region Development configuration

        [CanBeNull]
        protected IFailsafeDevSetting DevSetting { get; set; }

        protected bool IsIgnoreLoadableBinaryCheckForBlocks
        {
            // DevSetting is nullable; with no dev setting the check is not ignored.
            get { return DevSetting != null && DevSetting.IsDeveloperSettingActive(DevelopmentSettings.IgnoreLoadableBinaryCheckForBlocks); }
        }

        #endregion

        protected LoadMessageUpdater([NotNull] ILoadServiceData loadServiceData, [NotNull] IFailsafeObjectFactory fObjectFactory, [CanBeNull] IFailsafeDevSetting devSetting)
        {
            LoadServiceData = loadServiceData;
            DevSetting = devSetting;
            m_FObjectFactory = fObjectFactory;
        }
        
        /// <summary>
        /// A message with a sub-list is treated only as a container: its children are visited and
        /// the message itself is not updated. The method always returns true.
        /// </summary>
        public bool Update(ILoadMessage loadMessage)
        {
            if (loadMessage.LoadMessageList != null)
            {
                foreach (ILoadMessage subCategory in loadMessage.LoadMessageList)
                {
                    UpdateCategory(subCategory);
                }
            }
            else
            {
                UpdateLoadMessage(loadMessage);
            }

            return true;
        }

        protected abstract void UpdateLoadMessage([NotNull] ILoadMessage loadMessage);

        /// <summary>
        /// A null or unparsable InputValue counts as unchecked, because TryParse then leaves false
        /// in the out value. Both "True" and "true" count as checked.
        /// </summary>
        private bool IsChecked(ILoadMessage loadMessage)
        {
            bool isChecked;
            bool.TryParse(loadMessage.InputValue, out isChecked);
            return isChecked;
        }

        protected void SetInstruction(ILoadMessage loadMessage)
        {
            var definition = loadMessage.PrivateObject as DownloadBlockDefinition;

            if (definition != null)
            {
                if (IsChecked(loadMessage))
                {
                    // For a checked message with an offline block, MessageId FailsafeBlockDownload
                    // gives ForceLoadTag and any other id gives SoftwareLoadFlow. A checked
                    // message without an offline block gives FileGeneration. Messages whose
                    // PrivateObject is not a DownloadBlockDefinition are ignored entirely.
                    definition.LoadBehavior = ((definition.OfflineBlock != null) ? ((loadMessage.MessageId.Equals("FailsafeBlockDownload")) ? S7DownloadInstructionLoadBehaviorType.ForceLoadTag : S7DownloadInstructionLoadBehaviorType.SoftwareLoadFlow) : S7DownloadInstructionLoadBehaviorType.FileGeneration);
                }
                else
                {
                    definition.LoadBehavior = S7DownloadInstructionLoadBehaviorType.None;
                }

                // The description is changed first and the modified event fires afterwards, so
                // listeners see the new instruction. The event is skipped when no handler is
                // attached.
                LoadServiceData.FailsafeLoadDescription.ChangeLoadInstruction(definition, LoadServiceData);
                LoadServiceData.FailsafeLoadDescription.FireS7DownloadDescriptionModifiedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Checks for inconsistent downloads, i.e. try to download a System-Block which is created by HW-Config.
        /// </summary>
        protected LoadMessageStatus CheckForConsistentDownload(ILoadMessage loadMessage)
        {
            // PrivateObject must be a DownloadBlockDefinition here, or the direct cast throws.
            var definition = ((DownloadBlockDefinition)loadMessage.PrivateObject);
            // Every branch returns Disabled for an unchecked message. For a checked message,
            // overwriting a CPU-created DB gives HasWarning, as does an F-block whose CompileState
            // is not ChangeNever; only the remaining case gives Success.
            if (definition.OverwriteOfCpuCreatedDb)
            {
                if (!IsChecked(loadMessage))
                {
                    return LoadMessageStatus.Disabled;
                }

                return LoadMessageStatus.HasWarning;
            }

            IFBlock fBlock;
            bool loadableBinaryCheckActive = !IsIgnoreLoadableBinaryCheckForBlocks;
            // Because of short-circuiting, TryCreate runs only when the check is active and a
            // target exists. A target the factory cannot convert skips the warning.
            if (loadableBinaryCheckActive &&
                loadMessage.Target != null &&
                m_FObjectFactory.TryCreate(loadMessage.Target, out fBlock) &&
                fBlock.CompileState != ChangeState.ChangeNever)
            {
                if (!IsChecked(loadMessage))
                {
                    return LoadMessageStatus.Disabled;
                }

                return LoadMessageStatus.HasWarning;
            }

            if (!IsChecked(loadMessage))
            {
                return LoadMessageStatus.Disabled;
            }

            return LoadMessageStatus.Success;
        }

        private void UpdateCategory(ILoadMessage subCategory)
        {            
            // Sub-messages that are not category lines are not updated themselves; they only pass
            // through the Enabled reassignment below.
            if (subCategory is ILoadMessageCategoryLine)
            {
                UpdateLoadMessagesInCategory(subCategory);
            }

            // The two inversions cancel, so Enabled ends at its starting value, but its setter
            // runs twice.
            subCategory.Enabled = !subCategory.Enabled;
            subCategory.Enabled = !subCategory.Enabled;
        }

        private void UpdateLoadMessagesInCategory(ILoadMessage subCategory)
        {
            foreach (var innerLoadMessage in subCategory.LoadMessageList)
            {
                UpdateLoadMessage(innerLoadMessage);
            }
        }
    }
}
