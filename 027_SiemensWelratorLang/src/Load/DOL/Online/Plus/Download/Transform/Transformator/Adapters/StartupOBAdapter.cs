using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of the startup OB to the writer for class RID 2651
	/// (the RID the upload transformator tables key this class by).
	/// </summary>
	internal class StartupOBAdapter : AbstractAdapter
	{
		public StartupOBAdapter(ASOM_v01.StartupOB transformer)
			: base(transformer, 2651u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new StartupOBWriter(asObject);
		}
	}
}
