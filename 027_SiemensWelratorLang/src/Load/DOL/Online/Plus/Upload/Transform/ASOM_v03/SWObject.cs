/*
 * Keeps the v02 SWObject behaviour and sets a new v03 ASObjectES as its parent transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class SWObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.SWObject
	{
		public SWObject()
		{
			this.Parent = new ASObjectES();
		}
	}
}
