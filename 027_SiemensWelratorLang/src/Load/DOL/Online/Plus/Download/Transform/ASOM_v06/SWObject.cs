/*
 * v06 SWObject transform whose Parent is a v06 ASObjectES.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class SWObject : ASOM_v05.SWObject
	{
		public SWObject()
		{
			this.Parent = new ASObjectES();
		}
	}
}
