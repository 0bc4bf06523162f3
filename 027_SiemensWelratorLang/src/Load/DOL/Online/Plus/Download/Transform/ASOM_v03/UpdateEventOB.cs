using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class UpdateEventOB : ASOM_v02.UpdateEventOB
    {
        /// <summary>
        /// Swaps in the version 2 OB transformer as parent, so event blocks of this layout get the
        /// OB handling and its PIP step.
        /// </summary>
        public UpdateEventOB()
        {
            Parent = new OB();
        }
    }
}
