/*
 * Keeps the v02 PeripheralAccessErrorOB behaviour and gives each instance its own new v03 OB as
 * parent transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class PeripheralAccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.PeripheralAccessErrorOB
	{

		public PeripheralAccessErrorOB()
		{
			this.Parent = new OB();
		}
	}
}
