/*
 * Keeps the v02 ACCcommunicationOB behaviour unchanged and gives each instance its own new v03 OB
 * as parent transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class ACCcommunicationOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.ACCcommunicationOB
	{
		public ACCcommunicationOB()
		{
			this.Parent = new OB();
		}
	}
}
