using System;
using ILocationNavigator = Siemens.Automation.CommonServices.ILocationNavigator;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    /// <summary>
    /// A consistency check info implementation that creates a new info object structure.
    /// </summary>
    public class CheckConsistencyLogger : ICheckConsistencyLogger
    {
        /// <summary>
        /// Factory method to create a new info object structure and a logger that works working on it.
        /// </summary>
        public static ICheckConsistencyLogger Create(ICheckConsistencyInfo rootNode, Action<ICheckConsistencyInfo> writeOutput)
        {
            return new CheckConsistencyLogger(rootNode, writeOutput);
        }

        /// <summary>
        /// Factory method to create a new info object structure and a logger that works working on it.
        /// </summary>
        public static ICheckConsistencyLogger Create(Action<ICheckConsistencyInfo> writeOutput, string formatText, params object[] parameters)
        {
            return new CheckConsistencyLogger(CheckConsistencyInfo.CreateActionNode(formatText, parameters), writeOutput);
        }

        /// <summary>
        /// Factory method to create a new info object structure and a logger that works working on it.
        /// </summary>
        public static ICheckConsistencyLogger Create(Action<ICheckConsistencyInfo> writeOutput, ICheckConsistencyMessageCode messageCode, MessageKind messageClass, string formatText, params object[] parameters)
        {
            return new CheckConsistencyLogger(CheckConsistencyInfo.CreateNode(messageCode, messageClass, formatText, parameters), writeOutput);
        }

        /// <summary>
        /// Factory method to create a new info object structure with a root parent node and a logger that works working on it.
        /// </summary>
        public static ICheckConsistencyLogger Create(ICheckConsistencyInfo rootParentInfo, Action<ICheckConsistencyInfo> writeOutput, string formatText, params object[] parameters)
        {
            CheckConsistencyInfo actionNode = (CheckConsistencyInfo)CheckConsistencyInfo.CreateActionNode(formatText, parameters);
            actionNode.AddToParentMessage((CheckConsistencyInfo)rootParentInfo);
            return new CheckConsistencyLogger(actionNode, writeOutput);
        }

        /// <summary>
        /// Factory method to create a new info object structure with a root parent node and a logger that works working on it.
        /// </summary>
        /// <param name="writeOutput">Callback method.</param>
        public static ICheckConsistencyLogger Create(ICheckConsistencyInfo rootParentInfo, Action<ICheckConsistencyInfo> writeOutput, ICheckConsistencyMessageCode messageCode, MessageKind messageClass, string formatText, params object[] parameters)
        {
            CheckConsistencyInfo infoNode = CheckConsistencyInfo.CreateNode(messageCode, messageClass, formatText, parameters);
            infoNode.AddToParentMessage((CheckConsistencyInfo)rootParentInfo);
            PropagateChildMessageInfos(rootParentInfo, infoNode);
            return new CheckConsistencyLogger(infoNode, writeOutput);
        }

        /// <summary>
        /// Adds a child message to a parent message and takes care that all the propagated information on the childMessage is transported to the parent one.
        /// </summary>
        public static void AddChildMessageToParent(ICheckConsistencyInfo parentInfo, ICheckConsistencyInfo childInfo)
        {
            // AddToParentMessage also sets the child's parent link, so the child
            // is in the list and can walk up to the parent.
            ((CheckConsistencyInfo)childInfo).AddToParentMessage((CheckConsistencyInfo)parentInfo);

            PropagationInfos callbackResult;
            callbackResult.Class = childInfo.Class;
            callbackResult.ContainsRelevantChildMessages = false;
            callbackResult.ErrorCountIncreased = 0;
            callbackResult.CriticalWarningCountIncreased = 0;
            callbackResult.WarningCountIncreased = 0;
            if (childInfo.MessageCode != null)
            {
                // Here the child's full accumulated counts are passed on, regardless of its class
                // or code, so an uncoded subtree carrying counts still adds them.
                callbackResult.ContainsRelevantChildMessages = (childInfo.MessageCode != null);
            }
            callbackResult.CriticalWarningCountIncreased += childInfo.CriticalWarningCount;
            callbackResult.WarningCountIncreased += childInfo.WarningCount;
            callbackResult.ErrorCountIncreased += childInfo.ErrorCount;

            PropagateChildMessageInfos(parentInfo, callbackResult);
        }

        public ICheckConsistencyInfo LogMessage(ICheckConsistencyInfo parentInfo, IConsistencyMessage message, params object[] args)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            // A null parent is allowed here, but the cast and propagation below then throw, so
            // callers must pass a parent.
            CheckIfParentNodeIsLeafNode(parentInfo);

            CheckConsistencyInfo infoNode = CheckConsistencyInfo.CreateNode(message.Code, message.Class, message.FormatText, args);
            infoNode.AddToParentMessage((CheckConsistencyInfo)parentInfo);
            // Propagation starts at the direct parent and walks up to the root, so every
            // ancestor's counts grow by the new node's count.
            PropagateChildMessageInfos(parentInfo, infoNode);

            WriteOutput(infoNode);
            return infoNode;
        }

        public ICheckConsistencyInfo LogMessage(ICheckConsistencyInfo parentInfo, IConsistencyMessage message, ILocationNavigator gotoNavigator, params object[] args)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            CheckIfParentNodeIsLeafNode(parentInfo);

            CheckConsistencyInfo infoNode = CheckConsistencyInfo.CreateNode(message.Code, message.Class, message.FormatText, args);
            infoNode.GotoNavigator = gotoNavigator;
            infoNode.AddToParentMessage((CheckConsistencyInfo)parentInfo);
            PropagateChildMessageInfos(parentInfo, infoNode);

            WriteOutput(infoNode);
            return infoNode;
        }

        public ICheckConsistencyInfo LogActionMessage(ICheckConsistencyInfo parentInfo, string formatText, params object[] parameters)
        {
            CheckIfParentNodeIsLeafNode(parentInfo);

            CheckConsistencyInfo actionNode = (CheckConsistencyInfo)CheckConsistencyInfo.CreateActionNode(formatText, parameters);
            actionNode.AddToParentMessage((CheckConsistencyInfo)parentInfo);
            PropagateChildMessageInfos(parentInfo, actionNode);

            WriteOutput(actionNode);
            return actionNode;
        }

        public void ReportSuccess(ICheckConsistencyInfo parentInfo)
        {
            if (parentInfo == null)
            {
                throw new ArgumentNullException("parentInfo");
            }
            PropagationInfos callbackResult;
            // Success has the highest enum value among these kinds that the ordering comparison
            // can raise, so this call never changes any class or count; it only walks the ancestor
            // chain.
            callbackResult.Class = MessageKind.Success;
            callbackResult.ContainsRelevantChildMessages = false;
            callbackResult.ErrorCountIncreased = 0;
            callbackResult.CriticalWarningCountIncreased = 0;
            callbackResult.WarningCountIncreased = 0;

            PropagateChildMessageInfos(parentInfo, callbackResult);
        }

        public ICheckConsistencyInfo RootInfoObject
        {
            get { return m_RootInfoObject; }
        }

        public Action<ICheckConsistencyInfo> WriteOutput
        {
            get { return m_WriteOutput; }
        }

        protected CheckConsistencyLogger(ICheckConsistencyInfo rootInfoObject, Action<ICheckConsistencyInfo> writeOutput)
        {
            if (rootInfoObject == null)
            {
                throw new ArgumentNullException("rootInfoObject");
            }
            if (writeOutput == null)
            {
                throw new ArgumentNullException("writeOutput");
            }
            m_RootInfoObject = rootInfoObject;
            m_WriteOutput = writeOutput;
        }

        /// <summary>
        /// Increments the messageclasses of the parent when the messageclass of the child entry has a higher warning level.
        /// </summary>
        private static void PropagateChildMessageInfos(ICheckConsistencyInfo parentInfo, PropagationInfos propagationInfos)
        {
            // Lower MessageKind values mean higher severity, so a parent's class only ever moves
            // toward more severe and is never relaxed.
            if (propagationInfos.Class < parentInfo.Class)
            {
                parentInfo.Class = propagationInfos.Class;
            }
            // The relevance flag is only ever set to true by propagation, never reset.
            if (propagationInfos.ContainsRelevantChildMessages)
            {
                parentInfo.ContainsRelevantChildMessages = propagationInfos.ContainsRelevantChildMessages;
            }
            if (propagationInfos.ErrorCountIncreased != 0)
            {
                ((CheckConsistencyInfo)parentInfo).ErrorCount += propagationInfos.ErrorCountIncreased;
            }
            if (propagationInfos.CriticalWarningCountIncreased != 0)
            {
                ((CheckConsistencyInfo)parentInfo).CriticalWarningCount += propagationInfos.CriticalWarningCountIncreased;
            }
            if (propagationInfos.WarningCountIncreased != 0)
            {
                ((CheckConsistencyInfo)parentInfo).WarningCount += propagationInfos.WarningCountIncreased;
            }
            if (parentInfo.ParentMessage != null)
            {
                // Recursion follows the parent links up to the root; the depth equals the node's
                // depth in the tree.
                PropagateChildMessageInfos(parentInfo.ParentMessage, propagationInfos);
            }
        }

        /// <summary>
        /// Takes the callback propagation info from the childInfo object and propagates it to all the parents
        /// </summary>
        /// <param name="parentInfo">Call with 'null' for childInfo's that have no parents assigned.</param>
        private static void PropagateChildMessageInfos(ICheckConsistencyInfo parentInfo, ICheckConsistencyInfo childInfo)
        {
            PropagationInfos propagationInfos;
            propagationInfos.Class = childInfo.Class;
            propagationInfos.ContainsRelevantChildMessages = false;
            propagationInfos.ErrorCountIncreased = 0;
            propagationInfos.CriticalWarningCountIncreased = 0;
            propagationInfos.WarningCountIncreased = 0;

            //Fill in the propagation infos

            if (childInfo.MessageCode != null)
            {
                propagationInfos.ContainsRelevantChildMessages = (childInfo.MessageCode != null);
                // Counts are passed on only for coded nodes and only for the category matching
                // their class, so a new leaf adds exactly 1 to one counter in each ancestor.
                if (childInfo.Class == MessageKind.Error || childInfo.Class == MessageKind.Internal)
                {
                    propagationInfos.ErrorCountIncreased = childInfo.ErrorCount;
                }
                if (childInfo.Class == MessageKind.CriticalWarning)
                {
                    propagationInfos.CriticalWarningCountIncreased = childInfo.CriticalWarningCount;
                }
                if (childInfo.Class == MessageKind.Warning)
                {
                    propagationInfos.WarningCountIncreased = childInfo.WarningCount;
                }
            }

            if (parentInfo != null)
            {
                PropagateChildMessageInfos(parentInfo, propagationInfos);
            }
        }

        /// <summary>
        /// A very simple logger that just wraps consistency messages into XrefConsistencyInfo objects, but never calls a callback method.
        /// </summary>
        public static readonly ICheckConsistencyLogger NullLogger = new CheckConsistencyLogger(CheckConsistencyInfo.CreateActionNode(""), delegate { });

        private readonly ICheckConsistencyInfo m_RootInfoObject;
        private readonly Action<ICheckConsistencyInfo> m_WriteOutput;

        private void CheckIfParentNodeIsLeafNode(ICheckConsistencyInfo parentInfo)
        {
            if (parentInfo == null)
            {
                return;
            }

            _ = parentInfo.MessageCode;
        }

        /// <summary>
        /// Helper struct to transport message propagation/callback infos of the last (newest) child message to logger
        /// </summary>
        private struct PropagationInfos
        {
            internal MessageKind Class;
            internal bool ContainsRelevantChildMessages;
            internal uint ErrorCountIncreased;
            internal uint CriticalWarningCountIncreased;
            internal uint WarningCountIncreased;
        }
    }
}
