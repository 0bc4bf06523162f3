using System.Collections.Generic;
using Siemens.Automation.Opns;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Wiring source extended with the algorithm attributes and the target parameters.
    /// </summary>
    public interface IFilteredSourceData : ISourceBase<FailsafeLibraryPlusBlockWiringType>
    {
        /// <summary>
        /// The list of algorithm attributes stored for this wiring.
        /// </summary>
	    IEnumerable <IAlgorithmAttribute> AlgorithmAttributes { get; }

        /// <summary>
        /// List of target parameters.
        /// </summary>
        IEnumerable<IWiringTarget> TargetList { get; }
    }
}
