/*
 * Base class for the OpcUa consistency checks, each built around one ICheckInput passed to the
 * constructor. Run asks TriggerCondition whether the check fails. If it does, Run wraps
 * FailedCheckState and a single FeedbackMeta into the result; otherwise it returns
 * OpcUaFeedbackResult.Ok. Subclasses override TriggerCondition, FeedbackMessage and
 * MessageParameters, and can use the protected block tests as helpers. FeedbackMeta links the
 * message to the client's list editor when the input carries consumer data with both a client
 * interface and a list. Otherwise the message is shown in the output area.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Automation.ObjectFrame;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.Basics;
using System.Collections;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    using FeedbackMessage = Siemens.Welrator.Safety.OpcUa.Base.Feedback.OpcFeedbackMessage;

    internal abstract class FOpcCheck : IFOpcCheck
    {
        protected ICheckInput Input { get; }

        protected FOpcCheck(ICheckInput input)
        {
            Input = input;
        }

        /// <summary>
        /// Wraps pathObject in a path object entry and resolves the navigator with the input's
        /// command processor, so Input.CommandProcessor must be set before this is called.
        /// </summary>
        protected ILocationNavigator GetLocationNavigator(IFeedbackEditorDefinition feedbackEditorDefinition, IFObject pathObject)
        {
            return feedbackEditorDefinition.GetLocationNavigator(Input.CommandProcessor, PathObject.CreatePathObjectForEntry(pathObject));
        }

        public virtual IFCpu FCpu
        {
            get { return Input.FCpu; }
        }

        public virtual string Name
        {
            get { return Input.Name; }
        }

        public virtual IFDataMember DataMember
        {
            get { return Input.DataMember; }
        }

        public string ServiceId
        {
            get { return "OpcFeedback"; }
        }

        public virtual OpcUaCheckState FailedCheckState
        {
            get { return OpcUaCheckState.Error; }
        }

        public virtual bool IsTransient
        {
            get { return false; }
        }

        /// <summary>
        /// Each read builds a new list, so callers can change the result without touching the
        /// check.
        /// </summary>
        protected virtual List<string> MessageParameters { get { return new List<string>(); } }

        /// <summary>
        /// The base gives no setter and no value, so each concrete check overrides it. FeedbackMeta
        /// calls ToString on it.
        /// </summary>
        protected virtual FeedbackMessage FeedbackMessage { get; }

        protected virtual OpcUaFeedbackMeta FeedbackMeta
        {
            get
            {
                // For provider data or null base data, the as cast gives null, the
                // null-conditional reads leave both objects null, and the method falls back to the
                // output-area display.
                IConsumerData consumerData = Input.BaseData as IConsumerData;
                ICoreObject clientInterface = consumerData?.ClientInterface;
                ICoreObject list = consumerData?.List;
                ILocationNavigator locationNavigator = null;
                if (clientInterface != null && list != null)
                {
                    // The list data node name is passed as the ErrorNode argument, so the editor
                    // command receives the node being reported alongside the client interface and
                    // list objects.
                    StandardLocationNavigatorData standardLocationNavigatorData = new StandardLocationNavigatorData()
                    {
                        CommandId = "OpcUaClientEditor.GoToList",
                        CommandObjects = new ArrayList { clientInterface, list },
                        CommandArguments = new NameObjectCollection { { "ErrorNode", consumerData.ListDataNodeName}},
                    };
                    locationNavigator = StandardLocationNavigator.Create(standardLocationNavigatorData);
                }

                return locationNavigator != null
                    ? OpcUaFeedbackMeta.From(ServiceId, FeedbackMessage.ToString(), locationNavigator, MessageParameters.ToArray())
                    : OpcUaFeedbackMeta.From(ServiceId, FeedbackMessage.ToString(), DisplayStrategy.OutputAreaMessageLocationHandler, MessageParameters.ToArray());
            }
        }

        /// <summary>
        /// FeedbackMeta is built only when the condition holds, so a passing check creates no
        /// navigator and reads neither the message nor its parameters.
        /// </summary>
        public virtual OpcUaFeedbackResult Run()
        {
            return TriggerCondition() 
                ? OpcUaFeedbackResult.From(FailedCheckState, new[] { FeedbackMeta }) 
                : OpcUaFeedbackResult.Ok;
        }

        /// <summary>
        /// The base check never fails. A subclass that does not override this always returns Ok.
        /// </summary>
        protected virtual bool TriggerCondition()
        {
            return false;
        }

        /// <summary>
        /// HasBlock is tested first, so Block is not read for a member without one. Such a member
        /// counts as not failsafe.
        /// </summary>
        protected bool IsFailsafeBlock(IFDataMember dataMember)
        {
            return dataMember.HasBlock && dataMember.Block is IFDataBlock;
        }

        protected bool BlockIsAccessibleFromOpcUa(IFDataMember dataMember)
        {
            return dataMember.HasBlock && dataMember.Block.IsAccessibleFromOpcUa();
        }

        /// <summary>
        /// All gives true for an empty Children, so a member with no children depends only on its
        /// own IsHmiAccessible flag.
        /// </summary>
        protected bool DataMemberAndChildrenAreAccessibleFromOpcUa(IFDataMember dataMember)
        {
            return dataMember.IsHmiAccessible && dataMember.Children.All(child => child.IsHmiAccessible);
        }

        /// <summary>
        /// A block counts as standard data only if it is an IStandardBlock and not an
        /// ICodeBlockBase. A member without a block gives false.
        /// </summary>
        protected bool IsStandardDataBlock(IFDataMember dataMember)
        {
            return dataMember.HasBlock && dataMember.Block is IStandardBlock && !(dataMember.Block is ICodeBlockBase);
        }

        /// <summary>
        /// For example, a 300-character string with the default limit gives its first 256
        /// characters plus "[...]", 261 characters in all. A string of exactly 256 characters is
        /// returned unchanged, and null gives "Unknown".
        /// </summary>
        public string GetDisplayString(string inputString, int displayLimit = 256)
        {
            return inputString == null
                ? "Unknown"
                : inputString.Length <= displayLimit
                    ? inputString
                    : inputString.Substring(0, displayLimit) + "[...]";
        }
    }
}
