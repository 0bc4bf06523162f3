/*
 * Configures the optional-parameter uniqueness check for the ACKNOWLEDGE_ID parameter, reporting
 * ERROR_ACKOP_ACK_ID_MULTI_CALLED with WARNING severity. The class supplies only the parameter
 * type, the message and the severity. The grouping value type is long, and the class overrides no
 * grouping, type-test or message-parameter method, so the base class behaviour applies to those
 * unchanged.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    internal class CheckAckOpAckIdParameterUnique : CheckOptionalParametersUniqueBase<long>
    {
        public CheckAckOpAckIdParameterUnique(ILibraryDisplayVersionSerivce displayVersionService) : base(
            displayVersionService)
        {
        }

        protected override IEnumerable<OptionalParameterType> OptionalParameterTypesToCheck
        {
            get { yield return OptionalParameterType.ACKNOWLEDGE_ID; }
        }

        protected override FeedbackMessage FeedbackMessage
        {
            get { return FeedbackMessage.ERROR_ACKOP_ACK_ID_MULTI_CALLED; }
        }

        protected override MessageClass MessageClass
        {
            get { return MessageClass.WARNING; }
        }
    }
}
