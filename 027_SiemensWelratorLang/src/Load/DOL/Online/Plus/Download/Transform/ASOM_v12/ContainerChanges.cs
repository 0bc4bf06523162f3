/*
 * ASOM_v12 ContainerChanges, inheriting all behaviour from ASOM_v11 and only setting its Parent to
 * the ASOM_v12 ASObjectSimple.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class ContainerChanges : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.ContainerChanges
    {
        /// <summary>
        /// Its Parent, ASObjectSimple, has a null Parent, so the chain stops after one step.
        /// </summary>
        public ContainerChanges() : base()
        {
            Parent = new ASObjectSimple();
        }
    }
}
