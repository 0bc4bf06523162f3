/*
 * ASOM_v12 ASObjectSimple, which differs from its ASOM_v11 base only in having no Parent.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class ASObjectSimple : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.ASObjectSimple
    {
        /// <summary>
        /// Clearing Parent after base() ends the Parent chain that ASObjectES, ContainerChanges and
        /// EventDefinition start here.
        /// </summary>
        public ASObjectSimple() : base()
        {
            Parent = null;
        }
    }
}
