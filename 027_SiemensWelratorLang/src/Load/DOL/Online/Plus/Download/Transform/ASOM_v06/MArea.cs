/*
 * v06 MArea transform whose Parent is a ControllerArea named "MArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class MArea : ASOM_v05.MArea
	{
		public MArea()
		{
			this.Parent = new ControllerArea("MArea");
		}
	}
}
