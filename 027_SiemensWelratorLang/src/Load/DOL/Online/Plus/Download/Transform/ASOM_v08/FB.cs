using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Wrapper class for atomic type ASOM_v07.FB.
    /// </summary>
    class FB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.FB
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FB()
        {
            // FBs chain to FunctionalObjectWithDB, then FunctionalObject, then Block.
            Parent = new FunctionalObjectWithDB();
        }
    }
}
