using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Safety.Interfaces;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using System.Globalization;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// helper class to connect and disconnect online targets
    /// </summary>
    internal class OnlineServiceHelper : IOnlineServiceHelper
    {
        /// <summary>
        /// The IWorkingContext of the project, where the target belongs to
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// The opened connection object
        /// </summary>
        private IConnection m_Connection;

        /// <summary>
        /// The online target of the OnlineServceHelper
        /// </summary>
        private readonly ICoreObject m_OnlineTarget;

        /// <summary>
        /// The coreextension which will be supplied as parameter
        /// </summary>
        private readonly ICoreExtensionDlcFacade m_CoreExtension;

        /// <summary>
        /// Iecpl Facade to get PLC infos
        /// </summary>
        private readonly IIecplFacade m_IecplFacade;

        /// <summary>
        /// Gets the online service of this IWorkingContext
        /// </summary>
        public ILegitimationService LegitimationService
        {
            get
            {
                // Yields null when there is no working context or it is detached; Connect turns a
                // null service into LocalFeedbackMatching.
                return this.m_WorkingContext?.IsDetached == false ? this.m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LegitimationService") as ILegitimationService : null;
            }
        }

        /// <summary>
        /// The conncetion service of this IWorkingContext
        /// </summary>
        private IConnectionService ConnectionService
        {
            get
            {
                // Same null rule as LegitimationService; Disconnect calls this without a null
                // check, so a context detached after connecting would throw there.
                return this.m_WorkingContext?.IsDetached == false ? this.m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.ConnectionService") as IConnectionService : null;
            }
        }

        /// <summary>
        /// Gets the the feedback context.
        /// </summary>
        /// <value>
        /// The feedback context.
        /// </value>
        public IFeedbackContext FeedbackContext
        {
            get
            {
                IFeedbackService service = this.FeedbackService;
                return service?.DefaultContext;
            }
        }

        /// <summary>
        /// Gets the the feedback service.
        /// </summary>
        public IFeedbackService FeedbackService
        {
            get
            {
                IWorkingContext workingContext = this.m_WorkingContext;
                // Walks up to the nearest project-level context, because the feedback service is
                // loaded from that context and not from the target's own.
                while (workingContext != null && workingContext.WorkingContextEnvironment != WorkingContextEnvironment.Project)
                {
                    workingContext = workingContext.ParentWorkingContext;
                }

                if (workingContext == null)
                {
                    // Reached when no ancestor is a project context; FeedbackContext and both
                    // ShowFeedBackMessage overloads then throw rather than return null.
                    throw new InvalidOperationException("WorkingContext isn't supposed to be null");
                }

                IFeedbackService feedbackService = (IFeedbackService)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
                return feedbackService;
           }
        }

        /// <summary>
        /// Gets the failsafe-classifier-service to check for fail-safe-domain
        /// </summary>
        /// <value>
        /// The failsafe-classifier-service instance.
        /// </value>
        /// <exception cref="BlockLogicException">If WorkingContext is null or detached</exception>
        private IClassifier FailSafeClassifier
        {
            get
            {
                // Unlike the other service getters, this throws on a missing or detached context
                // instead of returning null, so GetProtectionLevel fails loudly.
                if (this.m_WorkingContext != null && !m_WorkingContext.IsDetached)
                {
                    return this.m_WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Tia.FClassifier.FailsafeClassifierService") as IClassifier;
                }

                throw new BlockLogicException("WorkingContext is null or detached");
            }
        }

        /// <summary>
        /// Gets the online object provider that provides an online instance of the given offline target.
        /// </summary>
        /// <param name="target">The given offline target to provide the online instance for.</param>
        /// <returns>The online object provider that provides an online instance of the given offline target.</returns>
        public IOnlineObjectProvider GetOnlineObjectProvider(ICoreObject target)
        {
            var workingContext = this.m_CoreExtension.GetWorkingContext(target);
            // Uses the working context of the given target, not the one stored for this helper's
            // online target.
            return (IOnlineObjectProvider)workingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.OfferedServices.PEOnlineObjectProvider");
        }

        /// <summary>
        /// Gets the the cardreader service.
        /// </summary>
        public ICardReaderService CardReaderService => this.m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.CardReaderService") as ICardReaderService;

        /// <summary>
        /// Gets or sets the current consistency size of a V2 Archive
        /// </summary>
        public int ConsistencySize { get; set; }

        /// <summary>
        /// Gets the current open connection
        /// </summary>
        public IConnection Connection => this.m_Connection;

        /// <summary>
        /// Gets the rid service for the connected target.
        /// </summary>
        public IRidService RidService => new RidServiceFactory().GetRidService(this.m_OnlineTarget);

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineServiceHelper"/> class.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <param name="coreExtension">The coreextension.</param>
        /// <param name="iecplFacade">The IeCPLFacade.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="onlineTarget"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="iecplFacade"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="coreExtension"/> is <see langword="null" />.
        /// </exception>
        /// <example>
        /// This sample shows the initialization of this class.
        /// <code>
        /// public OnlineBlockHandler()
        /// {
        ///     OnlineServiceHelper onlineServiceHelper = new OnlineServiceHelper(target, CoreExtension, BlocklogicExtension);
        /// }
        /// </code>
        /// </example>
        public OnlineServiceHelper(ICoreObject onlineTarget, ICoreExtensionDlcFacade coreExtension, IIecplFacade iecplFacade)
        {
            // The target is checked for null before GetWorkingContext and GetMddAttributes use it.
            this.m_OnlineTarget = onlineTarget ?? throw new ArgumentNullException("onlineTarget");
            this.m_CoreExtension = coreExtension ?? throw new ArgumentNullException("coreExtension");
            this.m_IecplFacade = iecplFacade ?? throw new ArgumentNullException("iecplFacade");
            this.m_WorkingContext = this.m_CoreExtension.GetWorkingContext(onlineTarget);
            // Reads MDD data once at construction; ConsistencySize keeps its default of zero
            // unless the target offers plus download attributes.
            this.GetMddAttributes(onlineTarget);
        }

        /// <summary>
        /// Shows the feedback messages.
        /// </summary>
        /// <param name="errorState">State of the error.</param>
        /// <param name="parentMessageCell">Parent-message cell</param>
        /// <returns><see langword="true"/> on error else <see langword="false"/></returns>
        public bool ShowFeedBackMessage(Error errorState, IMessageCell parentMessageCell = null)
        {
            if (FeedbackContext == null)
            {
                // Without a feedback context nothing is shown; only a non-OK code counts as an
                // error.
                return errorState.Code != ErrorCode.OK;
            }

            Error error = errorState;
            // Only ErrorCode.OK counts as success; every other code is shown through the OMSP
            // error handling and reported as an error.
            if (error.Code != ErrorCode.OK)
            {
                var ple = new OmspErrorHandling();
                ple.InitFeedbackService(this.FeedbackContext, parentMessageCell);
                ple.ShowError(error, null, true, null);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the feedback messages.
        /// </summary>
        /// <param name="errorState">State of the error.</param>
        /// <param name="parentMessageCell">Parent-message cell</param>
        /// <returns><see langword="true"/> on error else <see langword="false"/></returns>
        public bool ShowFeedBackMessage(OnlineErrorState errorState, IMessageCell parentMessageCell = null)
        {
            // Ok is checked first, so success returns false even when no feedback context is
            // available.
            if (errorState == OnlineErrorState.Ok)
            {
                return false;
            }

            if (this.FeedbackContext == null)
            {
                return true;
            }

            switch (errorState)
            {
                // A secured PLC, meaning legitimation failed, gets its own protection message;
                // every other non-Ok state, None included, shares one generic message.
                case OnlineErrorState.PlcIsSecured:
                    this.FeedbackContext.Log("FeedbackBlocklogic", "BL_PLC_Protection", DisplayStrategy.Immediate, null, null, parentMessageCell);
                    break;
                default:
                    this.FeedbackContext.Log("140", "16662", DisplayStrategy.Immediate, null, null, parentMessageCell);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Gets the protection level depending on the blocks inside the domain scope.
        /// </summary>
        /// <param name="objectsToCheck">The objects to check with the fail-safe classifier service to see whether or not they belong to the FCM/failsafe domain.</param>
        /// <returns>The protection level which is needed for legitimation.</returns>
        public NeededProtectionLevel GetProtectionLevel(IList<ICoreObject> objectsToCheck)
        {
            // Starts at Read and rises to Maximum as soon as any object is in the fail-safe
            // domain; an empty list stays at Read.
            NeededProtectionLevel needed = NeededProtectionLevel.Read;
            foreach (ICoreObject coreObject in objectsToCheck)
            {
                // The classifier getter throws BlockLogicException on a detached context, and only
                // for a non-empty list, since an empty list never reaches it.
                if (this.FailSafeClassifier.IsInDomain(coreObject) == ClassifierResult.Yes)
                {
                    needed = NeededProtectionLevel.Maximum;
                    break;
                }
            }

            return needed;
        }

        /// <summary>
        /// Connects to the target with the connection type.
        /// </summary>
        /// <param name="protectionLevel">The protection level needed.</param>
        /// <param name="connectionType">The connection type.</param>
        /// <param name="showDialog">Specifies whether or not to create legitimization dialog.</param>
        /// <returns>The state of online check</returns>
        /// <example>
        /// This sample shows the usage of this method.
        /// <code>
        /// public bool ReadValuesFromProcessor()
        /// {
        ///    NeededProtectionLevel protectionLevel = NeededProtectionLevel.Read;
        ///     using (IDownloadLoader loader = this.m_BlockTarget as IDownloadLoader)
        ///     {
        ///         if (loader == null)
        ///         {
        ///             return;
        ///         }
        ///
        ///         loader.LoadHeader(null, LoadHeaderFlags.ComputeSharedLibIDs);
        ///
        ///         IBlockCollection blockCollection = loader.TargetBlocks;
        ///         List&lt;ICoreObject&gt; blocksToCheck = new List&lt;ICoreObject&gt;();
        ///         if (blockCollection != null)
        ///         {
        ///             foreach (ICoreObject block in blockCollection)
        ///             {
        ///                 blocksToCheck.Add(block);
        ///             }
        ///
        ///             level = this.m_OnlineServiceHelper.GetProtectionLevel(blocksToCheck);
        ///         }
        ///
        ///         OnlineErrorState result = this.m_OnlineServiceHelper.Connect(level, "SIMATIC.HMI.PG", true);
        ///     }
        /// }
        /// </code>
        /// </example>
        public OnlineErrorState Connect(NeededProtectionLevel protectionLevel, string connectionType, bool showDialog)
        {
            //Connect with target
            try
            {
                if (this.ConnectionService == null)
                {
                    return OnlineErrorState.LocalFeedbackMatching;
                }

                // A target that cannot connect or lacks this connection type returns None, which
                // callers treat as a generic failure and not as a protection problem.
                if (!this.ConnectionService.IsConnectableType(this.m_OnlineTarget) || !this.ConnectionService.SupportsConnectionType(this.m_OnlineTarget, connectionType))
                {
                    return OnlineErrorState.None;
                }

                // Replaces any stored connection without disconnecting it, so each Connect should
                // be paired with a Disconnect first.
                this.m_Connection = this.ConnectionService.Connect(m_OnlineTarget, connectionType, OnlineConnectionModes.Online, null);
            }
            catch (ConnectException ex)
            {
                this.FeedbackContext?.Log(ex.ErrorServiceID.ToString(CultureInfo.InvariantCulture), ex.ErrorCode.ToString(CultureInfo.InvariantCulture), DisplayStrategy.Delayed, null);
                // Any connect exception is logged with its service id and code and reported as
                // TimeOut, whatever the real cause.
                return OnlineErrorState.TimeOut;
            }
            catch (InvalidOperationException)
            {
                return OnlineErrorState.None;
            }

            // A null connection from the service counts as failure; Disconnect then has nothing to
            // release.
            if (this.m_Connection == null)
            {
                return OnlineErrorState.None;
            }

            // On this and the legitimation failure below, the connection stays open; callers must
            // still call Disconnect.
            if (this.LegitimationService == null)
            {
                return OnlineErrorState.LocalFeedbackMatching;
            }

            // legitimation
            if (!this.TryLegitimate(protectionLevel, showDialog))
            {
                return OnlineErrorState.PlcIsSecured;
            }

            return OnlineErrorState.Ok;
        }

        /// <summary>
        /// Tries to legitimate on the connection.
        /// </summary>
        /// <param name="protectionLevel">The protection level of the legitimation.</param>
        /// <param name="showDialog"><see langword="true"/> if the legitimation is shown.</param>
        /// <returns><see langword="true"/> if the legitimation is successful.</returns>
        private bool TryLegitimate(NeededProtectionLevel protectionLevel, bool showDialog)
        {
            try
            {
                // Legitimation runs on the stored connection; showDialog controls whether the user
                // may be asked for a password.
                bool validPassword = this.LegitimationService.Legitimate(
                    this.m_Connection,
                    protectionLevel,
                    showDialog);
                return validPassword;
            }
            catch (OnlineException)
            {
                // An online exception during legitimation counts as a refused password, so Connect
                // reports PlcIsSecured.
                return false;
            }
        }

        /// <summary>
        /// Disposes all OCM connections to the given target.
        /// </summary>
        public void Disconnect()
        {
            if (this.m_Connection != null)
            {
                this.m_Connection.Disconnect();
                // Disconnect comes before DisposeConnection; clearing the field afterwards makes
                // repeat calls do nothing.
                this.ConnectionService.DisposeConnection(this.m_Connection);
                this.m_Connection = null;
            }
        }

        /// <summary>
        /// Get the mode of the plc.
        /// </summary>
        /// <returns> true for RUN, else false</returns>
        public bool IsPlcInRun()
        {
            if (this.m_Connection == null)
            {
                throw new BlockLogicException("PLC not connected");
            }

            // The cast assumes an OMS connection; classic SPS7 connections are not covered by this
            // check.
            IOMSConnection omsConnection = (IOMSConnection)this.m_Connection;
            var session = omsConnection.ClientSession;

            // 8 == RUN
            return OmsPlusBlockUtilitiesLoad.GetOperatingState(session) == 8;
        }

        /// <summary>
        /// Checks if the target is an online + target
        /// </summary>
        /// <param name="onlineTarget">online target</param>
        /// <returns>true if online + target</returns>
        public bool IsOnlinePlusTarget(ICoreObject onlineTarget)
        {
            // All three conditions must hold: a non-null target, a plus PLC, and an online
            // controller target type.
            return onlineTarget != null && this.m_IecplFacade.IsPlusPLC(onlineTarget) && onlineTarget.GetObjectType().IsTypeOf(Siemens.Automation.DomainModel.OnlineControllerTargetData.FullName);
        }

        #region GetMddAttributes

        /// <summary>
        /// Get all attributes from the MDD        
        /// </summary>
        /// <param name="onlineTarget">target</param>
        /// <returns>success of getting the attributes</returns>
        private bool GetMddAttributes(ICoreObject onlineTarget)
        {
            IMDDService classicmddservice = this.m_IecplFacade.GetTargetInfo(onlineTarget).MDD;

            IMDDPlusServiceDownload plusDownloadAttributes = classicmddservice.DownloadAttributes as IMDDPlusServiceDownload;

            if (plusDownloadAttributes != null)
            {
                // The size is narrowed from the MDD value to int; the method always returns true,
                // even when no plus attributes exist.
                this.ConsistencySize = plusDownloadAttributes.ConsistencySize;
            }

            return true;
        }

        #endregion GetMddAttributes
    }

    /// <summary>
    /// Helper class that stores information about a changed tag table.
    /// </summary>
    internal sealed class ChangedTagTable
    {
        internal ICoreObject CoreObject { get; }
        internal bool IsAdded { get; }

        internal ChangedTagTable(ICoreObject coreObject, bool isAdded)
        {
            // Null objects are rejected at construction, so CoreObject is never null.
            this.CoreObject = coreObject ?? throw new ArgumentNullException("coreObject");
            this.IsAdded = isAdded;
        }
    }
}
