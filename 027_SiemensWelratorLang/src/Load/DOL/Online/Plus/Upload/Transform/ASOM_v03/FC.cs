/*
 * Keeps the v02 FC behaviour and sets a new v03 FunctionalObject as its parent transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class FC : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.FC
	{
		public FC()
		{
			this.Parent = new FunctionalObject();
		}

	}
}
