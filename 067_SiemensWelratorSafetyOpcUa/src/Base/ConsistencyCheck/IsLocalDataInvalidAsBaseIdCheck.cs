using System.Collections.Generic;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    /// <summary>
    /// This check verifies the consistency of a given integer-formatted local data with the target data to which it is linked to.
    /// </summary>
    internal class IsLocalDataInvalidAsBaseIdCheck : FOpcCheck
    {
        public IsLocalDataInvalidAsBaseIdCheck(ICheckInput input) : base(input)
        {

        }

        /// <summary>
        /// This check fires when the mapped data member cannot serve as a base id mapping.
        /// </summary>
        protected override bool TriggerCondition() => !Input.StructureCheckService.IsValidAsBaseIdMapping(DataMember);

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_IsLocalDataInvalidAsTargetData;

        /// <summary>
        /// The parameters are endpoint type, member name and mapping, in that order, which the
        /// message text depends on.
        /// </summary>
        protected override List<string> MessageParameters => new List<string>()
        {
            Input.EndpointType,
            Name,
            Input.Mapping
        };
    }
}
