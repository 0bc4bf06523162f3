/*
 * Reuses the v02 SWEventDefinition and chains it under a new v03 EventDefinition, whose
 * transformation copies the event attributes.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class SWEventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.SWEventDefinition
	{
        public SWEventDefinition()
        {
            this.Parent = new EventDefinition();
        }

    }
}
