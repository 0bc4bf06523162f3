/*
 * v06 FC transform whose Parent is a v06 FunctionalObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class FC : ASOM_v05.FC
	{
		public FC()
		{
			this.Parent = new FunctionalObject();
		}
	}
}
