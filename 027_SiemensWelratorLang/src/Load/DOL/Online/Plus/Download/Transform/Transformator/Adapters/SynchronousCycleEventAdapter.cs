using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of a synchronous cycle event to the writer for class RID 2081
	/// (the RID the upload transformator tables key this class by).
	/// </summary>
	internal class SynchronousCycleEventAdapter : AbstractAdapter
	{
		public SynchronousCycleEventAdapter(ASOM_v01.SynchronousCycleEvent transformer)
			: base(transformer, 2081u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new SynchronousCycleEventWriter(asObject);
		}
	}
}
