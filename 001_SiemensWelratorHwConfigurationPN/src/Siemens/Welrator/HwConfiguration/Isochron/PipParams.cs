/*
 * Holds the four IPipParams tables, input and output sizes as long and counts as int, each keyed
 * by partition number; both constructors leave every table non-null, so readers need no null
 * checks.
 */
namespace Siemens.Welrator.HwConfiguration.Isochron
{
    using System.Collections.Generic;

    /// <summary>Process image partition sizes and counts; the default one has no partitions.</summary>
    public class PipParams : IPipParams
    {
        /// <summary>
        /// Chains to the full constructor with four fresh empty tables for each instance.
        /// </summary>
        public PipParams()
            : this(new Dictionary<int, long>(), new Dictionary<int, long>(), new Dictionary<int, int>(), new Dictionary<int, int>())
        {
        }

        public PipParams(IDictionary<int, long> sizePIPInput, IDictionary<int, long> sizePIPOutput, IDictionary<int, int> countPIPInput, IDictionary<int, int> countPIPOutput)
        {
            // Null becomes an empty table; a given table is stored as passed, not copied, so its
            // owner's later changes show here.
            this.SizePIPInput = sizePIPInput ?? new Dictionary<int, long>();
            this.SizePIPOutput = sizePIPOutput ?? new Dictionary<int, long>();
            this.CountPIPInput = countPIPInput ?? new Dictionary<int, int>();
            this.CountPIPOutput = countPIPOutput ?? new Dictionary<int, int>();
        }

        public IDictionary<int, long> SizePIPInput { get; }

        public IDictionary<int, long> SizePIPOutput { get; }

        public IDictionary<int, int> CountPIPInput { get; }

        public IDictionary<int, int> CountPIPOutput { get; }
    }
}
