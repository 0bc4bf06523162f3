using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of the S7 timers area to the writer for class RID 2627
	/// (the RID the upload transformator tables key this class by).
	/// The transformer has three separate roots: ASOM_v01 and ASOM_v02 derive from ASObjectSimple,
	/// ASOM_v03 and later from ControllerArea; the adapter takes each of them.
	/// </summary>
	internal class S7TimersAdapter : AbstractAdapter
	{
		public S7TimersAdapter(ASOM_v01.S7Timers transformer)
			: base(transformer, 2627u)
		{
		}

		public S7TimersAdapter(ASOM_v02.S7Timers transformer)
			: base(transformer, 2627u)
		{
		}

		public S7TimersAdapter(ASOM_v03.S7Timers transformer)
			: base(transformer, 2627u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new S7TimersWriter(asObject);
		}
	}
}
