/*
 * v06 OB transform whose Parent is a v06 FunctionalObjectWithDB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class OB : ASOM_v05.OB
	{
		public OB()
		{
			this.Parent = new FunctionalObjectWithDB();
		}
	}
}
