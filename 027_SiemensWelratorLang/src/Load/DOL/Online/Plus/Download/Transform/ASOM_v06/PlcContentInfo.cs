/*
 * v06 PlcContentInfo transform whose Parent is a v06 SWObject.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{ 
	internal class PlcContentInfo : ASOM_v05.PlcContentInfo
	{
		public PlcContentInfo()
		{
			this.Parent = new SWObject();
		}
	}
}
