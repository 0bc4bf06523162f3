/*
 * Keeps the v02 DB behaviour and makes a new v03 Block its parent transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class DB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.DB
	{
		public DB()
		{
			this.Parent = new Block();
		}

	}
}
