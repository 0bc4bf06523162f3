/*
 * Reuses the v02 ASObjectES behaviour and sets a new v03 ASObjectSimple as parent, one step above
 * the chain's end.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ASObjectES : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ASObjectES
	{
		public ASObjectES()
		{
			this.Parent = new ASObjectSimple();
		}
	}
}
