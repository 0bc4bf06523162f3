/*
 * v06 S7Timers transform whose Parent is a ControllerArea named "S7Timers".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class S7Timers : ASOM_v05.S7Timers
	{
		public S7Timers()
		{
			this.Parent = new ControllerArea("S7Timers");
		}
	}
}
