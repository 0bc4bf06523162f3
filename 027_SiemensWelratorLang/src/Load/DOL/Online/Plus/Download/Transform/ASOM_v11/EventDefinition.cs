/*
 * Derives from ASOM_v10.EventDefinition and sets Parent to a new ASObjectSimple, so its Parent
 * chain ends one step up at null.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class EventDefinition : ASOM_v10.EventDefinition
    {
		public EventDefinition()
        {
            Parent = new ASObjectSimple();
        }
    }
}
