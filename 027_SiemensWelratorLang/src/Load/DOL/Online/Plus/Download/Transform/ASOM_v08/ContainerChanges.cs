using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Wrapper class for atomic type ASOM_v07.ContainerChanges.
    /// </summary>
    class ContainerChanges : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ContainerChanges
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ContainerChanges()
        {
            // Change records chain straight to ASObjectSimple, skipping the SWObject levels.
            Parent = new ASObjectSimple();
        }
    }
}
