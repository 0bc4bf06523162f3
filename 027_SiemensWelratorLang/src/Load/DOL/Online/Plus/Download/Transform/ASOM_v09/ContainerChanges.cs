/*
 * Derives the v09 ContainerChanges from its ASOM_v08 counterpart and sets its Parent to a new
 * ASObjectSimple.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    internal class ContainerChanges : ASOM_v08.ContainerChanges
    {
        public ContainerChanges()
        {
            this.Parent = new ASObjectSimple();
        }
    }
}
