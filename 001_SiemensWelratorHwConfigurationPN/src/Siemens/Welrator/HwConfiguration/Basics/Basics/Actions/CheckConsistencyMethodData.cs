using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// A consistency check of configuration objects (the method "CheckConsistency"): how each checked object came
    /// out (the worst result set for it), the messages the checks logged, and data the checks share.
    /// </summary>
    public class CheckConsistencyMethodData : MethodData, ICheckConsistencyMethodData
    {
        private readonly Dictionary<ICoreObject, ActionReturnCode> m_ReturnCodes = new Dictionary<ICoreObject, ActionReturnCode>();
        private readonly List<ConsistencyMessage> m_Messages = new List<ConsistencyMessage>();

        public CheckConsistencyMethodData()
        {
            Name = "CheckConsistency";
        }

        public IDictionary CacheData { get; } = new Hashtable();

        /// <summary>The messages the checks logged, in order.</summary>
        public IList<ConsistencyMessage> Messages => m_Messages;

        /// <summary>Starts the result of the object at okay; false where it has one already.</summary>
        public bool InitializeReturnCode(IConfigBase configObject)
        {
            if (m_ReturnCodes.ContainsKey(configObject.CoreObject))
            {
                return false;
            }
            m_ReturnCodes.Add(configObject.CoreObject, ActionReturnCode.Okay);
            return true;
        }

        public ActionReturnCode GetReturnCode(IConfigBase configObject)
        {
            return m_ReturnCodes.TryGetValue(configObject.CoreObject, out ActionReturnCode code) ? code : ActionReturnCode.Okay;
        }

        /// <summary>Sets the result of the object; a result is not made better by a later, milder one.</summary>
        public void SetReturnCode(IConfigBase configObject, ActionReturnCode returnCode)
        {
            if (!m_ReturnCodes.TryGetValue(configObject.CoreObject, out ActionReturnCode code) || returnCode > code)
            {
                m_ReturnCodes[configObject.CoreObject] = returnCode;
            }
        }

        public void Log(IConfigBase configObject, string feedbackServiceId, string messageId)
        {
            Log(configObject, feedbackServiceId, messageId, null, null);
        }

        public void Log(IConfigBase configObject, string feedbackServiceId, string messageId, MessageCellParameters parameters)
        {
            Log(configObject, feedbackServiceId, messageId, parameters, null);
        }

        public void Log(IConfigBase configObject, string feedbackServiceId, string messageId, MessageCellParameters parameters, string attribute)
        {
            m_Messages.Add(new ConsistencyMessage(configObject, feedbackServiceId, messageId, parameters, attribute));
        }

        public void Log(IConfigBase configObject, string feedbackServiceId, string messageId, MessageCellParameters parameters, string attribute, string preferredEditor)
        {
            m_Messages.Add(new ConsistencyMessage(configObject, feedbackServiceId, messageId, parameters, attribute, preferredEditor));
        }
    }

    /// <summary>A message a consistency check logged about an object (and one of its attributes).</summary>
    public sealed class ConsistencyMessage
    {
        internal ConsistencyMessage(IConfigBase configObject, string feedbackServiceId, string messageId, MessageCellParameters parameters, string attribute, string preferredEditor = null)
        {
            PreferredEditor = preferredEditor;
            ConfigObject = configObject;
            FeedbackServiceId = feedbackServiceId;
            MessageId = messageId;
            Parameters = parameters;
            Attribute = attribute;
        }

        public IConfigBase ConfigObject { get; }

        public string FeedbackServiceId { get; }

        public string MessageId { get; }

        public MessageCellParameters Parameters { get; }

        public string Attribute { get; }

        /// <summary>The editor the message's location is best shown in, where the check names one.</summary>
        public string PreferredEditor { get; }

        public override string ToString() => MessageId + (Attribute != null ? " (" + Attribute + ")" : string.Empty);
    }
}
