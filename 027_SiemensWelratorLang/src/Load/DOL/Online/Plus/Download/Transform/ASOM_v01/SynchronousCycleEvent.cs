/*
 * A Transformer for SWEventDefinition whose constructor assigns a new SWEventDefinition, itself
 * holding an EventDefinition, as its Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	internal class SynchronousCycleEvent: Transformer<SWEventDefinition>
	{
		public SynchronousCycleEvent(): base()
		{
			this.Parent = new SWEventDefinition();
		}
	}
}
