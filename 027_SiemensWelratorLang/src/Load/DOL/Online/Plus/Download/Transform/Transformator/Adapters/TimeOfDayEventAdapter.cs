using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of a time-of-day event to the writer for class RID 2099
	/// (the RID the upload transformator tables key this class by).
	/// </summary>
	internal class TimeOfDayEventAdapter : AbstractAdapter
	{
		public TimeOfDayEventAdapter(ASOM_v01.TimeOfDayEvent transformer)
			: base(transformer, 2099u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new TimeOfDayEventWriter(asObject);
		}
	}
}
