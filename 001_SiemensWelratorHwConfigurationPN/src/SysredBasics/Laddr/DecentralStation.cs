using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Laddr
{
    /// <summary>
    /// Represents a single decentral station with headmodules (redundant or not)
    /// representing an object model for L-Address handling
    /// </summary>
    internal class DecentralStation : IDecentralStation
    {
        /// <summary>
        /// Gets the decentral headmodules belonging to the same station
        /// </summary>
        public IEnumerable<IDecentralHeadModule> DecentralHeadmodules { get; }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="headmodules">Collection of headmodules</param>
        public DecentralStation(IEnumerable<IDecentralHeadModule> headmodules)
        {
            // The collection is stored as given, not copied, and may hold one headmodule or a
            // redundant pair.
            this.DecentralHeadmodules = headmodules ?? throw new ArgumentNullException(nameof(headmodules));
        }
    }
}
