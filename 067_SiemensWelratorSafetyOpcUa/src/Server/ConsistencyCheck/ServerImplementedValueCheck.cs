/*
 * Flags every provider whose ServerImplemented is false, whatever its method statuses are. It
 * reports S7FOPC_ParameterValueIsNotValid with the property name "SafetyServerImplemented".
 */
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that has wrong ServerImplemented property.
    /// (SAFE-914)
    /// </summary>
    class ServerImplementedValueCheck : FOpcCheck
    {
        public ServerImplementedValueCheck(ICheckInput input) : base(input)
        {
        }

        private IProviderData ProviderData
        {
            get { return Input.ProviderData; }
        }

        protected override bool TriggerCondition()
        {
            // A true value never triggers here; in that case
            // ServerImplementedTrueMethodMissingCheck judges the method statuses.
            return ProviderData.ServerImplemented == false;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ParameterValueIsNotValid;
        protected override List<string> MessageParameters => new List<string>() { Name, "SafetyServerImplemented" };
    }

}
