using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules
{
    /// <summary>
    /// The IO data lengths of a device: gross and net input and output lengths of its frames, its proxies and
    /// submodules, and the submodules whose data is longer than one submodule may carry (by object id).
    /// </summary>
    public class IODataLength
    {
        public long BruttoInput { get; set; }

        public long NettoInput { get; set; }

        public long BruttoOutput { get; set; }

        public long NettoOutput { get; set; }

        public int ProxyCount { get; set; }

        public int SubmoduleCount { get; set; }

        public IDictionary<ObjectId, long> SubmodulesExceedingMaxSubmoduleDataLength { get; set; }
    }
}
