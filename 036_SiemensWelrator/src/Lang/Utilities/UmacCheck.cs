/*
 * Decides whether the current user may perform one configured access-control operation on an
 * object. Injected delegates map the object to its access-control check and to the root object the
 * check is made against. On AccessDeny the method returns false and can log a feedback message
 * listing the missing function rights under LogTitleString. The command variant first chooses the
 * object to check: the command's context object, or its first command object when there is none.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.Lang.ProjectManager;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.ProjectManager.Data;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Utilities
{
    internal class UmacCheck : IUmacCheck
    {
        private ICoreExtensionFacade m_CoreExtensionFacade;
        /// <summary>
        /// Name of the single operation that every check made by this instance asks about.
        /// </summary>
        private readonly string m_AcpOperationName;
        private MultiLanguageString m_LogTitleString;

        /// <summary>
        /// All four delegates must be non-null or ArgumentNullException is thrown. They are only
        /// stored here and are invoked anew on each check or log call.
        /// </summary>
        public UmacCheck(Func<object, AcpRootObject> getFromDomainObjectFunc, Func<object, IAcpCheck> getAcpCheckFunc,
            Func<IEnumerable<string>, FeedbackMessageDescription> createAccessDeniedFeedbackMessageFunc,
            Func<IFeedbackContext> feedbackContextFunc,
            string acpOperationName)
        {
            GetFromDomainObjectFunc = getFromDomainObjectFunc ?? throw new ArgumentNullException(nameof(getFromDomainObjectFunc));
            AcpCheckFunc = getAcpCheckFunc ?? throw new ArgumentNullException(nameof(getAcpCheckFunc));
            CreateAccessDeniedFeedbackMessageFunc = createAccessDeniedFeedbackMessageFunc ?? throw new ArgumentNullException(nameof(createAccessDeniedFeedbackMessageFunc));
            FeedbackContextFunc = feedbackContextFunc ?? throw new ArgumentNullException(nameof(feedbackContextFunc));
            m_AcpOperationName = acpOperationName;
        }

        public ICoreExtensionFacade CoreExtension
        {
            get
            {
                // Setting null makes the next read fall back to CoreExtensionFacade.Instance
                // again.
                return m_CoreExtensionFacade ?? (m_CoreExtensionFacade = CoreExtensionFacade.Instance);
            }
            set
            {
                m_CoreExtensionFacade = value;
            }
        }
        private Func<object, AcpRootObject> GetFromDomainObjectFunc { get; }
        private Func<object, IAcpCheck> AcpCheckFunc { get; }
        private Func<IEnumerable<string>, FeedbackMessageDescription> CreateAccessDeniedFeedbackMessageFunc { get; }
        private Func<IFeedbackContext> FeedbackContextFunc { get; }

        /// <summary>
        /// Default initialized to 'no Title'
        /// Change the title via Setter
        /// </summary>
        public MultiLanguageString LogTitleString
        {
            get
            {
                // Same lazy default as CoreExtension: setting null restores the "no Title" string
                // on the next read.
                return m_LogTitleString ?? (m_LogTitleString = new MultiLanguageString("no Title"));
            }
            set
            {
                m_LogTitleString = value;
            }
        }

        /// <summary>
        /// Returns true for every access right other than AccessDeny; logMessage only controls
        /// whether a denial is reported.
        /// </summary>
        public bool CheckOperationWithCommand(ICommand command, bool logMessage)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            var contextObject = command.ContextObject;
            // The first command object is used only when ContextObject is null. If the list is
            // empty or its first entry is null, ArgumentException is thrown, and any further
            // command objects are never checked.
            if (contextObject == null)
            {
                // only one object is supported for a check since a check method only returns one result 
                var commandObjects = command.CommandObjects;
                if (commandObjects.IsNullOrEmpty())
                    throw new ArgumentException("command needs at least one CommandObject");
                contextObject = commandObjects[0];
                if (contextObject == null)
                    throw new ArgumentException("command needs at least one CommandObject");
            }

            // The check is resolved from the chosen object, and the target inside AcpOperationInfo
            // is the root object derived from that same object.
            var acpCheck = AcpCheckFunc(contextObject);
            var targetObject = GetFromDomainObjectFunc(contextObject);
            var acpCheckResult = acpCheck.CheckOperation(new AcpOperationInfo(targetObject, new AcpOperation(m_AcpOperationName)));
            if (acpCheckResult.AccessRight == AccessRight.AccessDeny)
            {
                if (logMessage)
                {
                    LogMessage(acpCheckResult.MissingFunctionRights);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same decision as the command variant but on a caller-given object, which is handed to
        /// the delegates without a null check. Logging is off by default.
        /// </summary>
        public bool CheckOperationWithDomainObject(object domainObject, bool logMessage = false)
        {
            var acpCheck = AcpCheckFunc(domainObject);
            var targetObject = GetFromDomainObjectFunc(domainObject);
            var acpCheckResult = acpCheck.CheckOperation(new AcpOperationInfo(targetObject, new AcpOperation(m_AcpOperationName)));
            if (acpCheckResult.AccessRight == AccessRight.AccessDeny)
            {
                if (logMessage)
                {
                    LogMessage(acpCheckResult.MissingFunctionRights);
                }
                return false;
            }
            return true;
        }

        private void LogMessage(IEnumerable<string> missingFunctionRights)
        {
            // The message is built from the missing function rights that the denied check result
            // reported.
            var msg = CreateAccessDeniedFeedbackMessageFunc(missingFunctionRights);

            var feedbackContext = FeedbackContextFunc();
            // The feedback context's title is set to LogTitleString just for this one Log call and
            // then put back, so the context's own title is unchanged afterwards.
            var old = feedbackContext.TitleMultiLanguageString;
            feedbackContext.TitleMultiLanguageString = LogTitleString;
            (feedbackContext).Log(msg.ServiceId, msg.MessageId, DisplayStrategy.MessageTableAndStatusbar, new MessageCellParameters(null, msg.GetMessageParameters().ToObjectArray()));
            feedbackContext.TitleMultiLanguageString = old;
        }
    }
}
