/*
 * v06 FunctionalObject transform whose Parent is a v06 Block.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class FunctionalObject : ASOM_v05.FunctionalObject
	{
		public FunctionalObject()
		{
			this.Parent = new Block();
		}
	}
}
