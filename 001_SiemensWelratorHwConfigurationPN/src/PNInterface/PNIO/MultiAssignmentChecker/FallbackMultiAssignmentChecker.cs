using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    /// <summary>
    /// Der FallbackChecker wird genutzt wenn ein Pn Interface nicht mehrfach zugeordnet wird, 
    /// er ist dann für die Validität des Interfaces zuständig
    /// </summary>
    class FallbackMultiAssignmentChecker : IMultiAssignmentChecker
    {
        /// <summary>
        /// Always reports valid; a new result object is returned on every call.
        /// </summary>
        public IMultiAssignmentCheckResultDto IsValid(IMultiAssignmentConfigurationDto config)
        {
            return new MultiAssignmentCheckResultDto();
        }

        private class MultiAssignmentCheckResultDto : IMultiAssignmentCheckResultDto
        {
            public string ServiceId
            {
                get;
                set;
            }

            public string MessageId
            {
                get;
                set;
            }

            /// <summary>
            /// Defaults to true; ServiceId and MessageId stay null since nothing assigns them.
            /// </summary>
            public bool IsValid
            {
                get;
                set;
            } = true;
        }
    }

}
