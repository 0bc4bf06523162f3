/*
 * A Transformer for EventDefinition whose constructor assigns a new EventDefinition as its Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	internal class SWEventDefinition: Transformer<EventDefinition>
	{
		public SWEventDefinition(): base()
		{
			this.Parent = new EventDefinition();
		}
	}
}
