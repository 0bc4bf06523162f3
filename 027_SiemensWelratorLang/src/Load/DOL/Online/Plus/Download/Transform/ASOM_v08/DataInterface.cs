using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Wrapper class for atomic type ASOM_v07.DataInterface.
    /// </summary>
    class DataInterface : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.DataInterface
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataInterface()
        {
            // DataInterface sits directly under SWObject in the v08 chain.
            Parent = new SWObject();
        }
    }
}
