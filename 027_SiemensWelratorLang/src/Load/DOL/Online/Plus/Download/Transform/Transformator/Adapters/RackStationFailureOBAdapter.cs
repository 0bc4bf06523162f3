using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of the rack or station failure OB to the writer for class RID 2650
	/// (the RID the upload transformator tables key this class by).
	/// </summary>
	internal class RackStationFailureOBAdapter : AbstractAdapter
	{
		public RackStationFailureOBAdapter(ASOM_v01.RackStationFailureOB transformer)
			: base(transformer, 2650u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new RackStationFailureOBWriter(asObject);
		}
	}
}
