using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of the time-of-day OB to the writer for class RID 2657
	/// (the RID the upload transformator tables key this class by).
	/// </summary>
	internal class TimeOfDayOBAdapter : AbstractAdapter
	{
		public TimeOfDayOBAdapter(ASOM_v01.TimeOfDayOB transformer)
			: base(transformer, 2657u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new TimeOfDayOBWriter(asObject);
		}
	}
}
