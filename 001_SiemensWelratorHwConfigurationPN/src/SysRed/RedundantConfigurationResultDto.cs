/*
 * Holds the outcome of a system-redundancy multi-assignment check. It starts as valid with an
 * empty message id until a check sets otherwise, and its service id is the same one the
 * consistency logger uses.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal class RedundantConfigurationResultDto : IMultiAssignmentCheckResultDto
    {
        public string ServiceId { get; set; } = "PnFunctionsSystemRedundancyFeedback";
        public string MessageId { get; set; } = string.Empty;
        public bool IsValid { get; set; } = true;
    }
}
