/*
 * Inherits the v02 RackStationFailureOB unchanged apart from giving each instance a new v03 OB
 * parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class RackStationFailureOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.RackStationFailureOB
	{
		public RackStationFailureOB()
		{
			this.Parent = new OB();
		}
	}
}
