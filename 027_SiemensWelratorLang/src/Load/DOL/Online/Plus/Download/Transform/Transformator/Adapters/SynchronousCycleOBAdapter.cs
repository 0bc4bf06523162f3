using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of the synchronous cycle OB to the writer for class RID 2653
	/// (the RID the upload transformator tables key this class by).
	/// </summary>
	internal class SynchronousCycleOBAdapter : AbstractAdapter
	{
		public SynchronousCycleOBAdapter(ASOM_v01.SynchronousCycleOB transformer)
			: base(transformer, 2653u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new SynchronousCycleOBWriter(asObject);
		}
	}
}
