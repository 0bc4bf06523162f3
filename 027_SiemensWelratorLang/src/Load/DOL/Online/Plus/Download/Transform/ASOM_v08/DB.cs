using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Wrapper class for atomic type ASOM_v07.DB.
    /// </summary>
    class DB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.DB
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DB()
        {
            // DBs chain to Block directly, without a FunctionalObject level.
            Parent = new Block();
        }
    }
}
