/*
 * v06 S7Counters transform whose Parent is a ControllerArea named "S7Counters".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class S7Counters : ASOM_v05.S7Counters
	{
		public S7Counters()
		{
			this.Parent = new ControllerArea("S7Counters");
		}
	}
}
