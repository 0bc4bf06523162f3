using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Wrapper class for atomic type ASOM_v07.FC.
    /// </summary>
    class FC : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.FC
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FC()
        {
            // FCs chain to FunctionalObject directly, with no instance DB level.
            Parent = new FunctionalObject();
        }
    }
}
