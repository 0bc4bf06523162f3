using System.Collections.Generic;

namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The logical addresses of a node of the system diagnosis graph.</summary>
    public class LogicalAddressList
    {
        public IList<LogicalAddress> LogicalAddresses { get; } = new List<LogicalAddress>();
    }
}
