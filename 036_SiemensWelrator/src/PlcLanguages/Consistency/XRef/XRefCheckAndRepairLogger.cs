using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;


namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    /// <summary>
    /// Specialized logger for the XRef consistency.
    /// </summary>
    /// <remarks>The logger is used to identify errors and provide success message for attempts to fix errors in the meantime.</remarks>
    public class XRefCheckAndRepairLogger : ConsistencyLoggerBase
    {
        #region Private fields
        /// <summary>
        /// Number of errors.
        /// </summary>
        private int m_ErrorCount;
        /// <summary>
        /// Number of warnings.
        /// </summary>
        private int m_WarningCount;

        /// <summary>
        /// Is set to true, if a repair was performed.
        /// </summary>
        private bool m_IsRepaired;
        #endregion

        #region Construction

        public XRefCheckAndRepairLogger(IConsistencyMessageProvider messageProvider, ICheckConsistencyLogger logService) :
            base(messageProvider, logService)
        {
        }
        #endregion

        #region Logger Properties

        /// <summary>
        /// Returns true, if an error was logged.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return (m_ErrorCount > 0);
            }
        }

        /// <summary>
        /// Returns true, if a warning was logged.
        /// </summary>
        public bool HasWarnings
        {
            get
            {
                return (m_WarningCount > 0);
            }
        }

        /// <summary>
        /// Returns true, if a repair success message was logged.
        /// </summary>
        public bool ContainsFixes
        {
            get
            {
                return m_IsRepaired;
            }
        }

        /// <summary>
        /// Retuns the number of errors.
        /// </summary>
        public int ErrorCount
        {
            get
            {
                return m_ErrorCount;
            }
        }

        /// <summary>
        /// Returns number of warnings.
        /// </summary>
        public int WarningCount
        {
            get
            {
                return m_WarningCount;
            }
        }

        /// <summary>
        /// Resets the error and warning counters and the repair flag.
        /// </summary>
        public void ResetCounters()
        {
            // Counts accumulate over every logged message until this is called. To get results per
            // checked object, reset between objects.
            m_ErrorCount = 0;
            m_WarningCount = 0;
            m_IsRepaired = false;
        }

        #endregion

        #region private methods
        /// <summary>
        /// Logging method extended to count errors.
        /// </summary>
        private void LogInternal(int messageId, MessageContext context, params object[] args)
        {
            // Each message is counted by the class the provider assigns to its id and context.
            // Classes other than warning, error and success are logged without being counted.
            IConsistencyMessage message = GetMessage(messageId, context);
            if (message.Class == MessageKind.Warning)
            {
                m_WarningCount++;
            }
            else if (message.Class == MessageKind.Error)
            {
                m_ErrorCount++;
            }
            else if (message.Class == MessageKind.Success)
            {
                // A success only sets the flag and there is no repair count, so several repairs
                // read the same as one.
                m_IsRepaired = true;
            }

            // Every message is attached to the root info object, whatever its class.
            Log(RootInfoObject, message, args);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Notify the user that no consistency check is implemented for the given object
        /// </summary>
        public void LogCheckInfo_ObjectNotSupported()
        {
            // Whether this adds to the error or warning count depends on the class the provider
            // assigns to message 1 in the check context.
            LogInternal(1, MessageContext.Check);
        }

        /// <summary>
        /// Logs Error_XRefDoesNotExistAtIdent.
        /// </summary>
        public void LogCheckError_XRefDoesNotExistAtIdent(string xRefOwnerId, int identRefId, CrossRefLocation xRef, string identType)
        {
            // The argument order must match the placeholders of the message text: owner, ident
            // ref, net id, uid, access kind, ident type.
            LogInternal(16, MessageContext.Check, xRefOwnerId, identRefId, xRef.NetId, xRef.UId, xRef.AccessKind, identType);
        }

        /// <summary>
        /// Logs Error_XRefAtIdentDoesNotExistAtOwner.
        /// </summary>
        public void LogCheckError_XRefAtIdentDoesNotExistAtOwner(string xRefOwnerId, int identRefId, CrossRefLocation xRef, string identType)
        {
            LogInternal(17, MessageContext.Check, xRefOwnerId, identRefId, xRef.NetId, xRef.UId, xRef.AccessKind, identType);
        }

        /// <summary>
        /// Logs Repair_XRefAtIdentDoesNotExistAtOwner.
        /// </summary>
        public void LogRepairSuccess_XRefAtIdentDoesNotExistAtOwner(string xRefOwnerId, int identRefId, CrossRefLocation xRef, string identType)
        {
            // Shares id 17 with the check error, and the repair context selects the repair text.
            // If that message is classed as success, it sets the repaired flag.
            LogInternal(17, MessageContext.Repair, xRefOwnerId, identRefId, xRef.NetId, xRef.UId, xRef.AccessKind, identType);
        }

        /// <summary>
        /// Logs Error_XRefHasNoRelatedOwner.
        /// </summary>
        public void LogCheckError_XRefHasNoRelatedOwner(int identRefId, CrossRefLocation xRef, string identType)
        {
            // There is no owner id here, so every following argument sits one placeholder earlier
            // than in messages 16 and 17.
            LogInternal(18, MessageContext.Check, identRefId, xRef.NetId, xRef.UId, xRef.AccessKind, identType);
        }

        /// <summary>
        /// Logs Repair_XRefHasNoRelatedOwner.
        /// </summary>
        public void LogRepairSuccess_XRefHasNoRelatedOwner(int identRefId, CrossRefLocation xRef, string identType)
        {
            LogInternal(18, MessageContext.Repair, identRefId, xRef.NetId, xRef.UId, xRef.AccessKind, identType);
        }
        
        /// <summary>
        /// Logs Error_IdentRefDoesNotExist.
        /// </summary>
        public void LogCheckError_IdentDoesNotExist(string xRefOwnerId, int identRefId)
        {
            LogInternal(19, MessageContext.Check, xRefOwnerId, identRefId);
        }

        /// <summary>
        /// Logs Error_ExpectedXRefsAtTemporaryIdent.
        /// </summary>
        public void LogCheckError_ExpectedXRefsAtTemporaryIdent(string xRefOwnerId, int netId)
        {
            // Passes a network id, not an ident ref id, as the second argument.
            LogInternal(20, MessageContext.Check, xRefOwnerId, netId);
        }

        #endregion

    }
}
