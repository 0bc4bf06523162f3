/*
 * Keeps the v02 FB behaviour and sets a new v03 FunctionalObjectWithDB as its parent transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class FB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.FB
	{
		public FB()
		{
			this.Parent = new FunctionalObjectWithDB();
		}

	}
}
