using System;

using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;

using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Tia.Services;
using Siemens.Welrator.Safety.Interfaces;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;
using INormalDownloadChecker = global::Siemens.Welrator.Safety.Tia.LoadService.Factories.INormalDownloadChecker;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
	/// <summary>
	/// Base class for software downloads of F-targets loaded from a a standard target.
	/// </summary>
	internal abstract class StandardToFailsafeDownloadBase : FailsafeSoftwareDownloadBase
	{
		#region Methods
		/// <summary>
		/// Override in derived classes for custom messages
		/// </summary>
		protected abstract void DisplayMessageForLoadingFromStdToF();

		/// <summary>
		/// Override in derived classes for custom question
		/// </summary>
		protected abstract void AskForPlcStopAndPassword();

		#endregion

		#region Properties
		/// <summary>
		/// Checks if current offline configuration is "standard" PLC.
		/// </summary>
		protected bool IsOfflinePlcStandard
		{
			get
			{
				// Any classifier result other than Enabled counts as standard, not only an
				// explicit negative.
				return (ClassifierResult.Enabled != m_Classifier.IsInDomain(LoadServiceData.LoadConnection.OfflineTarget));
			}
		}

        protected bool IsOfflinePlcIxrorioNeo
        {
            get
            {
                // IXRORIO neo offline targets are excluded from the standard-to-F messages in
                // BuildMessages.
                return ClassifierResult.Enabled == m_Classifier.HasDomainProperty(LoadServiceData.LoadConnection.OfflineTarget, "IxrorioNeoSafetyPlc");
            }
        }

		/// <summary>
		/// Checks if current online device is failsafe.
		/// </summary>
		protected bool IsOnlineDeviceFailsafe
		{
			get 
            {
			    // Without an online target, the card reader slot's domain classification decides
			    // instead.
			    if (LoadServiceData.LoadConnection.OnlineTarget != null)
			    {
			        return FailsafeOnlineService.IsActiveFPlc(LoadServiceData.LoadConnection.OnlineTarget);
			    }
                return m_Classifier.IsInDomain(LoadServiceData.LoadConnection.CardReaderSlot) == ClassifierResult.Enabled; 
            }
		}

		/// <summary>
		/// Checks if a downloades target is "standard" and online target is failsafe
		/// </summary>
		protected bool IsDeletetingFailsafeActivation
		{
			get
			{
				return IsOfflinePlcStandard && IsOnlineDeviceFailsafe;
			}
		}
		#endregion

		#region CTor
        /// <summary>
        /// CTor
        /// </summary>
		protected StandardToFailsafeDownloadBase(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase) : 
			base(loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase) { }
		#endregion

		#region Overrides of SoftwareDownloadBase

		/// <summary>
		/// Creates the messages in the after dialog
		/// </summary>
		public override void BuildMessages()
		{
		    // Runs on every call before the check, so sync merge objects are set even when no
		    // messages follow.
		    SetFLoadObjectsToSyncMerge();
            
			// Messages appear only when a standard, non-IXRORIO neo program goes onto an active F
			// device.
			if (IsOnlineDeviceFailsafe && IsOfflinePlcStandard && !IsOfflinePlcIxrorioNeo)
			{
				// Display comes before the question; in the Plus variant it also sets the flag
				// that PreDownloadTarget reads.
				DisplayMessageForLoadingFromStdToF();
			    AskForPlcStopAndPassword();
			}
		}

        protected override void CreateOverwriteCategoryAndMessages()
		{
		}

		protected override void LoadMessageChecker_DownloadVariantChangedHandler(object sender, EventArgs e)
        {
        }
		#endregion

        #region Methods

        /// <summary>
        /// Releases resources
        /// </summary>
        protected override void OnDispose()
        {
            // The checker may not implement INormalDownloadChecker, and then there is no handler
            // to detach.
            var loadMessageChecker = LoadMessageChecker as INormalDownloadChecker;
            if (loadMessageChecker != null)
            {
                loadMessageChecker.DownloadVariantChangedHandler -= LoadMessageChecker_DownloadVariantChangedHandler;
            }
        }

        /// <summary>
        /// Shows extra message to ask if systemblocks should overwritten in the before dialog
        /// </summary>
        protected void ShowDisplaysMessageForLoadingFromStdToF()
        {
            CreateFailsafeCategoryLine();
            // Looking up the existing line first keeps repeated calls from adding a second
            // confirmation message.
            var loadMsgLine = MainCategoryLine.LookForMessage(LoadServiceData.LoadConnection.OnlineTarget ?? LoadServiceData.LoadConnection.CardReaderSlot,
                "Siemens.Welrator.Safety.Tia.FailsafeLoadService", "LoadingFromStdPlcToSafetyPlc");
            if (loadMsgLine == null)
            {
                CreateLoadMessageGenerator();
                var message = LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget ?? LoadServiceData.LoadConnection.CardReaderSlot,
                    MainCategoryLine, "LoadingFromStdPlcToSafetyPlc", CheckStdToFailsafeDownloadConfirmation);

                // Starts unconfirmed ("False", ReadyForLoad No), so the load is blocked until the
                // user confirms.
                message.InputValue = false.ToString();
                message.ReadyForLoad = LoadMessageStatus.No;
            }
        }

        /// <summary>
        /// Creates messages that can set the online device to stop or set the password. 
        /// </summary>
        protected void ShowPlcStopAndFPasswordMessages()
        {
            LoadConditionSetter.CreateInactiveStopPlcMessage();
            LoadConditionSetter.CreateInactivePlcPasswordMessage();
            LoadConditionSetter.SetPlcPassword();
            LoadConditionSetter.SetStopPlc();
        }

	    /// <summary>
	    /// Applies the user's input to the confirmation message.
	    /// </summary>
	    /// <param name="loadMessage">The message to check.</param>
	    /// <returns>True if the confirmation state of the message has changed.</returns>
	    private bool CheckStdToFailsafeDownloadConfirmation(ILoadMessage loadMessage)
	    {
            var fPlcChanged = false;
            if (loadMessage != null)
            {
                // Only the confirmation message is handled; any other message returns false
                // unchanged.
                if (loadMessage.MessageId.Equals("LoadingFromStdPlcToSafetyPlc"))
                {
                    var originalMsSecurityStatus = loadMessage.ReadyForLoad;
                    // bool.Parse accepts only "True" or "False" (case-insensitive); any other text
                    // throws FormatException, and null throws ArgumentNullException.
                    loadMessage.ReadyForLoad = bool.Parse(loadMessage.InputValue) ? LoadMessageStatus.Yes : LoadMessageStatus.No;
                    // True only on a real transition, e.g. No to Yes after the user confirms;
                    // re-entering the same value gives false.
                    fPlcChanged = !(originalMsSecurityStatus == loadMessage.ReadyForLoad);
                }
            }
	        return fPlcChanged;
	    }

        #endregion
	}
}
