/*
 * v06 EventDefinition transform with a v06 ASObjectSimple as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class EventDefinition : ASOM_v05.EventDefinition
	{
		public EventDefinition()
		{
			this.Parent = new ASObjectSimple();
		}
	}
}
