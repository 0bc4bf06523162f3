/*
 * Declares a Transformer typed on OB with no overrides; its constructor assigns a new OB as
 * Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

	internal class TimeOfDayOB : Transformer<OB>
	{
		public TimeOfDayOB()
		{
			Parent = new OB();
		}
	}
}
