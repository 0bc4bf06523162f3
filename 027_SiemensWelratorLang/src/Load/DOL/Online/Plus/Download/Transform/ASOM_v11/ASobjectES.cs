/*
 * Derives from ASOM_v10.ASObjectES and replaces Parent with a new ASObjectSimple, whose own Parent
 * is null.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class ASObjectES : ASOM_v10.ASObjectES
    {
        public ASObjectES()
        {
            Parent = new ASObjectSimple();
        }
    }
}
