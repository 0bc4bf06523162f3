/*
 * v06 IArea transform whose Parent is a ControllerArea named "IArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class IArea : ASOM_v05.IArea
	{
		public IArea()
		{
			this.Parent = new ControllerArea("IArea");
		}
	}
}
