/*
 * Keeps the v02 CyclicOB behaviour and gives each instance its own new v03 OB as parent
 * transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class CyclicOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.CyclicOB
	{
		public CyclicOB()
		{
			this.Parent = new OB();
		}

	}
}
