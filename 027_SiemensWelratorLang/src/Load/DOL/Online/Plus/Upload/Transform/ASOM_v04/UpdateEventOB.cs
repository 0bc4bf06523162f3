/*
 * Keeps the v03 UpdateEventOB behaviour and gives each instance its own new OB as parent
 * transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04
{
	internal class UpdateEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03.UpdateEventOB
	{
		public UpdateEventOB()
		{
			this.Parent = new OB();
		}
	}
}
