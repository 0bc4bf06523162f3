using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Wrapper class for atomic type ASOM_v07.FunctionalObjectWithDB.
    /// </summary>
    class FunctionalObjectWithDB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.FunctionalObjectWithDB
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FunctionalObjectWithDB()
        {
            // Set new ASOM parent.
            Parent = new FunctionalObject();
        }
    }
}
