/*
 * Base class for consistency checks that write messages to an ICheckConsistencyLogger. Each
 * protected Log overload that takes a local id first resolves it, together with a MessageContext,
 * to a message template through the IConsistencyMessageProvider. It then forwards the template,
 * the arguments and an optional goto navigator to the logger. Overloads without a parent attach
 * the message under the logger's RootInfoObject. The navigator helpers delegate to
 * ConsistencyLocationNavigator, so subclasses can build goto targets for their messages. Both
 * collaborators are required at construction, and the logger can later be replaced through
 * BaseLogger; from then on every call, including the root lookup, goes to the new logger.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    using System;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Goto;

    public class ConsistencyLoggerBase
    {
        /// <summary>
        /// Not readonly because BaseLogger's protected setter may swap it; the message provider
        /// cannot change after construction.
        /// </summary>
        private ICheckConsistencyLogger m_LogService;
        readonly IConsistencyMessageProvider m_MessageProvider;

        protected ConsistencyLoggerBase(IConsistencyMessageProvider messageProvider, ICheckConsistencyLogger logService)
        {
            m_MessageProvider = messageProvider ?? throw new ArgumentNullException("messageProvider");
            m_LogService = logService ?? throw new ArgumentNullException("logService");
        }

        /// <summary>
        /// The root is read from the logger on each call and not cached, so it follows a replaced
        /// logger.
        /// </summary>
        protected ICheckConsistencyInfo Log( int localId, MessageContext context, params object[] args)
        {
            return Log(m_LogService.RootInfoObject, localId, context, args);
        }

        protected ICheckConsistencyInfo Log( ICheckConsistencyInfo parentMessage,  int localId, MessageContext context, params object[] args)
        {
            IConsistencyMessage messageTemplate = GetMessage(localId, context);
            return Log(parentMessage, messageTemplate, args);
        }

        /// <summary>
        /// A navigator argument statically typed as ILocationNavigator binds to this overload, not
        /// to the one above, where it would become the first format argument.
        /// </summary>
        protected ICheckConsistencyInfo Log( int localId, MessageContext context, ILocationNavigator gotoNavigator, params object[] args)
        {
            return Log(m_LogService.RootInfoObject, localId, context, gotoNavigator, args);
        }

        protected ICheckConsistencyInfo Log( ICheckConsistencyInfo parentMessage,  int localId, MessageContext context, ILocationNavigator gotoNavigator, params object[] args)
        {
            IConsistencyMessage messageTemplate = GetMessage(localId, context);
            return Log(parentMessage, messageTemplate, gotoNavigator, args);
        }

        /// <summary>
        /// Unlike Log, this takes literal format text and not a provider template. parentInfo and
        /// formatText must be non-null, while parameters go to the logger unchecked.
        /// </summary>
        public ICheckConsistencyInfo LogActionMessage(ICheckConsistencyInfo parentInfo, string formatText, params object[] parameters)
        {
            if (parentInfo == null)
            {
                throw new ArgumentNullException("parentInfo");
            }
            if (formatText == null)
            {
                throw new ArgumentNullException("formatText");
            }
            return m_LogService.LogActionMessage(parentInfo, formatText, parameters);
        }

        public ICheckConsistencyInfo LogActionMessage(string formatText, params object[] parameters)
        {
            if (formatText == null)
            {
                throw new ArgumentNullException("formatText");
            }
            return m_LogService.LogActionMessage(m_LogService.RootInfoObject, formatText, parameters);
        }

        /// <summary>
        /// A null parentInfo reports success on the root info object.
        /// </summary>
        public void ReportSuccess(ICheckConsistencyInfo parentInfo = null)
        {
            m_LogService.ReportSuccess(parentInfo ?? m_LogService.RootInfoObject);
        }

        protected ICheckConsistencyInfo Log( ICheckConsistencyInfo parentMessage, IConsistencyMessage messageTemplate, params object[] args)
        {
            return m_LogService.LogMessage(parentMessage, messageTemplate, args);
        }

        protected ICheckConsistencyInfo Log( ICheckConsistencyInfo parentMessage, IConsistencyMessage messageTemplate, ILocationNavigator gotoNavigator, params object[] args)
        {
            return m_LogService.LogMessage(parentMessage, messageTemplate, gotoNavigator, args);
        }

        protected ILocationNavigator GetLocationNavigator(ICoreObject commandObject, NavigationKind navigation, NameObjectCollection additionalArguments = null, ILocationNavigator forwardNavigator = null)
        {
            return ConsistencyLocationNavigator.GetLocationNavigator(commandObject, navigation, additionalArguments, forwardNavigator);
        }

        protected ILocationNavigator GetLocationNavigatorForOpenCompileUnitElementInEditor(ICompileUnit compileUnit, int elementUId = 0)
        {
            return ConsistencyLocationNavigator.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId);
        }

        /// <summary>
        /// Every Log overload that takes a local id resolves its template here, so the provider
        /// decides what an unknown id produces.
        /// </summary>
        protected IConsistencyMessage GetMessage(int localId, MessageContext context)
        {
            return m_MessageProvider.GetMessage(localId, context);
        }

        public ICheckConsistencyInfo RootInfoObject
        {
            get
            {
                return m_LogService.RootInfoObject;
            }
        }

        public ICheckConsistencyLogger BaseLogger
        {
            get
            {
                return m_LogService;
            }
            // Rejecting null keeps the logger field non-null for the object's whole lifetime, as
            // the constructor established.
            protected set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                m_LogService = value;
            }
        }

    }
}
