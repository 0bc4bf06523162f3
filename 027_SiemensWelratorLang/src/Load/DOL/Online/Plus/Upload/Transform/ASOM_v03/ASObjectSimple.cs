/*
 * Reuses the v02 ASObjectSimple and sets its parent to null, ending the parent chains built by the
 * v03 constructors.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ASObjectSimple : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ASObjectSimple
	{
		public ASObjectSimple()
		{

			this.Parent = null;
		}
	}
}
