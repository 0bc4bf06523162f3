/*
 * Builds and renders a tree of consistency-check messages. Static factories create summary,
 * system, action and coded nodes; only nodes built with a message code start with an error,
 * critical-warning or warning count of one, while summary, action and system nodes start at zero.
 * AddToParentMessage links a node under exactly one parent but does not touch the parent's class
 * or counts, so the logger's propagation step has to follow it. GetCompleteMessageHierarchy walks
 * the tree depth-first into an indented text dump, optionally pruning branches without message
 * codes.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.ProgramStructure;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.ProjectManager.BL;
using System;
using System.Collections.Generic;
using System.Text;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    public class CheckConsistencyInfo : ICheckConsistencyInfo
    {
        /// <summary>
        /// Create a summary node (normally used for root node)
        /// </summary>
        public static ICheckConsistencyInfo CreateSummaryNode(string formatText, int checkedObjectsCount, int errorCount, int criticalWarningCount, int warningCount)
        {
            if (formatText == null)
            {
                throw new ArgumentNullException("formatText");
            }

            // Severity is picked in the order Error, CriticalWarning, Warning, Success: with
            // errorCount 0, criticalWarningCount 2 and warningCount 5 the node becomes
            // CriticalWarning.
            MessageKind messageClass = MessageKind.Success;
            if (errorCount > 0)
            {
                messageClass = MessageKind.Error;
            }
            else if (criticalWarningCount > 0)
            {
                messageClass = MessageKind.CriticalWarning;
            }
            else if (warningCount > 0)
            {
                messageClass = MessageKind.Warning;
            }

            // No message code is passed, so the node's own ErrorCount, CriticalWarningCount and
            // WarningCount stay 0; the given counts only feed the class and the text, as format
            // arguments {0} to {3} in that order.
            return new CheckConsistencyInfo(messageClass, FormatMessage(formatText, checkedObjectsCount, errorCount, criticalWarningCount, warningCount), null);
        }

        public bool IsSystemNode
        {
            get { return m_IsSystemNode; }
        }

        /// <summary>
        /// Create a System info node.
        /// This type of node is not intended to be rended to the UI.
        /// It might only be used internal for providing technical feedback.
        /// </summary>
        public static ICheckConsistencyInfo CreateSystemInfoNode(ICheckConsistencyInfo parent, MessageKind messageKind, string formatText, params object[] parameters)
        {
            if (formatText == null)
            {
                throw new ArgumentNullException("formatText");
            }

            CheckConsistencyInfo systemNode = new CheckConsistencyInfo(messageKind, FormatMessage(formatText, parameters), null);
            // Set after construction because the private constructor always clears the flag;
            // IsSystemNode is how callers tell these nodes apart.
            systemNode.m_IsSystemNode = true;
            if (parent != null)
            {
                // Only links the node; the parent's class and counts are not raised by it.
                systemNode.AddToParentMessage(parent as CheckConsistencyInfo);
            }
            return systemNode;
        }

        /// <summary>
        /// Create action node to store child messages.
        /// Doesn't represent an injection message by itself.
        /// </summary>
        public static ICheckConsistencyInfo CreateActionNode(string formatText, params object[] parameters)
        {
            if (formatText == null)
            {
                throw new ArgumentNullException("formatText");
            }
            // Action nodes have no message code, so they add nothing to counts and
            // GetLoggedMessages prints only their text.
            return new CheckConsistencyInfo(MessageKind.Action, FormatMessage(formatText, parameters), null);
        }

        /// <summary>
        /// Create a fully fledged node.
        /// </summary>
        internal static CheckConsistencyInfo CreateNode(ICheckConsistencyMessageCode messageCode, MessageKind messageClass, string formatText, params object[] parameters)
        {
            if (messageCode == null)
            {
                throw new ArgumentNullException("messageCode");
            }
            if (formatText == null)
            {
                throw new ArgumentNullException("formatText");
            }

            // The code is mandatory here because it is what makes the constructor set a count of
            // one for Error, Internal, CriticalWarning or Warning.
            return new CheckConsistencyInfo(messageClass, FormatMessage(formatText, parameters), messageCode);
        }

        /// <summary>
        /// Will return a string that represets the complete hierarchy of messages.
        /// </summary>
        /// <param name="onlyPathsWithMessageCodes">If true, only paths with messages that have a messageCode will be returned.</param>
        public string GetCompleteMessageHierarchy(bool onlyPathsWithMessageCodes)
        {
            // Initial capacity only; the builder grows for larger trees.
            StringBuilder builder = new StringBuilder(2 * 1024);
            GetLoggedMessages(builder, this, 0, onlyPathsWithMessageCodes);
            return builder.ToString();
        }

        private static void GetLoggedMessages(StringBuilder builder, ICheckConsistencyInfo message, uint layer, bool onlyPathsWithMessageCodes)
        {
            // Pruning drops the whole subtree: a node without a code whose
            // ContainsRelevantChildMessages is false is not printed and its children are not
            // visited.
            if (onlyPathsWithMessageCodes)
            {
                if (message.ContainsRelevantChildMessages == false && message.MessageCode == null)
                {
                    return;
                }
            }

            // indentation
            for (UInt32 i = 0; i < layer; ++i)
            {
                // Two spaces per depth level: the root is flush left, a child gets two spaces, a
                // grandchild four.
                builder.Append("  ");
            }

            if (message.MessageCode != null)
            {
                // Only coded nodes get the "Class: Code " prefix; other nodes print their bare
                // text.
                builder.Append(message.Class).Append(": ");
                builder.Append(message.MessageCode).Append(" ");
            }
            builder.AppendLine(message.Message);
            // Incremented after this node is written so every child lands one level deeper.
            ++layer;

            foreach (ICheckConsistencyInfo childMessage in message.ChildMessages)
            {
                GetLoggedMessages(builder, childMessage, layer, onlyPathsWithMessageCodes);
            }
        }

        #region private stuff

        private CheckConsistencyInfo(MessageKind messageClass, string message, ICheckConsistencyMessageCode messageCode = null)
        {
            m_MessageClass = messageClass;
            m_Message = message;
            m_Childmessages = new List<ICheckConsistencyInfo>();
            m_ContainsRelevantChildMessages = false;
            m_ParentMessage = null;
            m_ErrorCount = 0;
            m_CriticalWarningCount = 0;
            m_WarningCount = 0;
            m_IsSystemNode = false;

            m_MessageCode = messageCode;
            if (messageCode != null)
            {
                // Internal is counted as an error, so both kinds show up in ErrorCount; a coded
                // Success or Action node gets no count.
                if (messageClass == MessageKind.Error || messageClass == MessageKind.Internal)
                {
                    m_ErrorCount = 1;   // always incrementing by 1 only for messages with messageCode
                }
                if (messageClass == MessageKind.CriticalWarning)
                {
                    m_CriticalWarningCount = 1;
                }
                if (messageClass == MessageKind.Warning)
                {
                    m_WarningCount = 1;
                }
            }

            m_GotoNavigator = null;
        }

        private static string FormatMessage(string formatText, params object[] parameters)
        {
            // Without arguments the text is returned as is, so braces in plain text are not parsed
            // as format items; with arguments, string.Format throws FormatException when the text
            // refers to more items than were given.
            if (parameters.Length != 0)
            {
                return string.Format(formatText, parameters);
            }
            return formatText;
        }

        #endregion

        #region ICheckConsistencyInfo Members

        MessageKind ICheckConsistencyInfo.Class
        {
            get { return m_MessageClass; }
            // Writable so propagation can replace a parent's class with a more severe one taken
            // from a child.
            set { m_MessageClass = value; }
        }

        String ICheckConsistencyInfo.Message
        {
            get { return m_Message; }
        }

        ICheckConsistencyMessageCode ICheckConsistencyInfo.MessageCode
        {
            get { return m_MessageCode; }
        }

        ICollection<ICheckConsistencyInfo> ICheckConsistencyInfo.ChildMessages
        {
            get { return m_Childmessages; }
        }

        bool ICheckConsistencyInfo.ContainsRelevantChildMessages
        {
            get { return m_ContainsRelevantChildMessages; }
            set { m_ContainsRelevantChildMessages = value; }
        }

        ICheckConsistencyInfo ICheckConsistencyInfo.ParentMessage
        {
            get { return m_ParentMessage; }
        }

        public ILocationNavigator GotoNavigator
        {
            get { return m_GotoNavigator; }
            set { m_GotoNavigator = value; }
        }

        public UInt32 ErrorCount
        {
            get { return m_ErrorCount; }
            // The internal setter lets the logger add counts propagated from children; outside
            // code can only read them.
            internal set { m_ErrorCount = value; }
        }

        public UInt32 CriticalWarningCount
        {
            get { return m_CriticalWarningCount; }
            internal set { m_CriticalWarningCount = value; }
        }

        public UInt32 WarningCount
        {
            get { return m_WarningCount; }
            internal set { m_WarningCount = value; }
        }

        public ConsistencyCheckUserKHPBlockState UserKHPBlockState { get; set; }

        #endregion

        internal void AddToParentMessage(CheckConsistencyInfo parentMessage)
        {
            // A node can have at most one parent; a second call throws, so a node cannot be moved
            // or shared.
            if (m_ParentMessage != null)
            {
                throw new InvalidOperationException("Sharing messages at multiple parents or moving messages from one parent to another is not supported.");
            }

            m_ParentMessage = parentMessage;
            // Children are appended, so GetLoggedMessages prints them in the order they were
            // attached.
            parentMessage.m_Childmessages.Add(this);
        }



        #region member vars

        /// <summary>
        /// Mutable, unlike the text and code, because propagation changes it after construction.
        /// </summary>
        private MessageKind m_MessageClass;
        private readonly string m_Message;
        private readonly IList<ICheckConsistencyInfo> m_Childmessages;
        private bool m_ContainsRelevantChildMessages;
        private ICheckConsistencyInfo m_ParentMessage;
        private readonly ICheckConsistencyMessageCode m_MessageCode;
        private bool m_IsSystemNode;
        private UInt32 m_ErrorCount;
        private UInt32 m_CriticalWarningCount;
        private UInt32 m_WarningCount;
        private ILocationNavigator m_GotoNavigator = null;

        #endregion
    }
}
