/*
 * Declares a Transformer typed on SWEventDefinition with no overrides; its constructor assigns a
 * fresh SWEventDefinition as Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

	internal class UpdateEvent : Transformer<SWEventDefinition>
	{
		public UpdateEvent()
		{
			Parent = new SWEventDefinition();
		}
	}
}
