/*
 * v06 FunctionalObjectWithDB transform whose Parent is a v06 FunctionalObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class FunctionalObjectWithDB : ASOM_v05.FunctionalObjectWithDB
	{
		public FunctionalObjectWithDB()
		{
			this.Parent = new FunctionalObject();
		}
	}
}
