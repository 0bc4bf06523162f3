/*
 * v06 SWEventDefinition transform whose Parent is a v06 EventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class SWEventDefinition : ASOM_v05.SWEventDefinition
	{
		public SWEventDefinition()
		{
			this.Parent = new EventDefinition();
		}
	}
}
