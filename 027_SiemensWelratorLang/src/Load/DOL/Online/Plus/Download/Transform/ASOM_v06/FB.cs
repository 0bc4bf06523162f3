/*
 * v06 FB transform whose Parent is a v06 FunctionalObjectWithDB.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class FB : ASOM_v05.FB
	{
		public FB()
		{
			this.Parent = new FunctionalObjectWithDB();
		}
	}
}
