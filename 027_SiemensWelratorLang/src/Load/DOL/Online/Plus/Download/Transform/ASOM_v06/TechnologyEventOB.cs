/*
 * v06 TechnologyEventOB transform whose Parent is a v06 OB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class TechnologyEventOB : ASOM_v05.TechnologyEventOB
	{
		public TechnologyEventOB()
		{
			this.Parent = new OB();
		}
	}
}
