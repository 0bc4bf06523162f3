/*
 * Keeps the v02 RackStationFailure behaviour and only sets a new v03 SWEventDefinition as its
 * parent transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class RackStationFailure : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.RackStationFailure
	{
		public RackStationFailure()
		{
            this.Parent = new SWEventDefinition();
		}
	}
}
