using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Reports an F-communication LADDR (hardware identifier) value given to more than one F-communication call as an error
    /// (parameter value not unique), grouping the parameters by their long value with the default
    /// base class handling.
    /// </summary>
    internal class CheckFComBlockLaddrParameterUnique : CheckOptionalParametersUniqueBase<long>
    {
        public CheckFComBlockLaddrParameterUnique(ILibraryDisplayVersionSerivce displayVersionService) : base(
            displayVersionService)
        {
        }

        protected override IEnumerable<OptionalParameterType> OptionalParameterTypesToCheck
        {
            get { yield return OptionalParameterType.LADDR; }
        }

        protected override FeedbackMessage FeedbackMessage
        {
            get { return FeedbackMessage.ErrParamValueNotUnique; }
        }

        protected override MessageClass MessageClass
        {
            get { return MessageClass.ERROR; }
        }
    }
}
