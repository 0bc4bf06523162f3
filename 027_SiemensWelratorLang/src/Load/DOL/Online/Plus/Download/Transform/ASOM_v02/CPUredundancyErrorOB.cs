using System.Security.Cryptography;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class CPUredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.CPUredundancyErrorOB
    {
        /// <summary>
        /// Uses the version 2 OB transformer as parent, which also writes the PIP.
        /// </summary>
        public CPUredundancyErrorOB()
        {
            Parent = new OB();
        }
    }
}
