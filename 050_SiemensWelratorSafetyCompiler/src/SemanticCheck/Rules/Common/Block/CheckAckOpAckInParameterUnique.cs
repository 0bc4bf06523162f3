/*
 * Configures the optional-parameter uniqueness check for the ACK_IN parameter, reporting
 * ErrFackopInNotUnique as an ERROR. Unlike the ACKNOWLEDGE_ID rule, it supplies its own grouping.
 * IsExpectedTypeOfOptionalParameter accepts only parameters whose value is an
 * ISimpleAccessWrapper. GetGroupByValue keys such a parameter by the wrapper's BlTag, which
 * matches the IBLTag generic argument. GetMessageParameters passes the parameter's display value
 * into the message.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    internal class CheckAckOpAckInParameterUnique : CheckOptionalParametersUniqueBase<IBLTag>
    {
        protected override IEnumerable<OptionalParameterType> OptionalParameterTypesToCheck
        {
            get { yield return OptionalParameterType.ACK_IN; }
        }

        protected override FeedbackMessage FeedbackMessage
        {
            get { return FeedbackMessage.ErrFackopInNotUnique; }
        }

        protected override MessageClass MessageClass
        {
            get { return MessageClass.ERROR; }
        }

        protected override IBLTag GetGroupByValue(IOptionalParameter optionalParameter)
        {
            if (optionalParameter == null)
            {
                throw new ArgumentNullException(nameof(optionalParameter));
            }

            // Assumes the value is an ISimpleAccessWrapper, which
            // IsExpectedTypeOfOptionalParameter tests; its BlTag is the value the parameters are
            // grouped by.
            return optionalParameter.GetParameterValue<ISimpleAccessWrapper>().BlTag;
        }

        protected override bool IsExpectedTypeOfOptionalParameter(IOptionalParameter optionalParameter)
        {
            if (optionalParameter == null)
            {
                throw new ArgumentNullException(nameof(optionalParameter));
            }

            // Values of any other type give false rather than an exception.
            return optionalParameter.ParameterValueIsOfType<ISimpleAccessWrapper>();
        }

        public CheckAckOpAckInParameterUnique(ILibraryDisplayVersionSerivce displayVersionService) : base(
            displayVersionService)
        {
        }

        protected override IEnumerable<object> GetMessageParameters(IOptionalParameter optionalParameter)
        {
            // Yields exactly one message parameter, the parameter's display value.
            yield return optionalParameter.DisplayValue;
        }
    }
}
