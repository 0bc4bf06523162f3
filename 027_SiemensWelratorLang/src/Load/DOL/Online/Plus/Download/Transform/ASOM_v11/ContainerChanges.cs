/*
 * Derives from ASOM_v10.ContainerChanges and sets Parent to a new ASObjectSimple, whose Parent is
 * null, so the chain ends there.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class ContainerChanges : ASOM_v10.ContainerChanges
    {
        public ContainerChanges()
        {
            Parent = new ASObjectSimple();
        }
    }
}
