/*
 * v06 PlcProgramChange transform whose Parent is a v06 ASObjectSimple.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class PlcProgramChange : ASOM_v05.PlcProgramChange
	{
		public PlcProgramChange()
		{
			this.Parent = new ASObjectSimple();
		}
	}
}
