using System.Collections.Generic;

namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>A set of numbers given as ranges.</summary>
    public class RangeList
    {
        public IList<RangeEntry> RangeEntries { get; } = new List<RangeEntry>();
    }
}
