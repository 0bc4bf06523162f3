using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of the output area to the writer for class RID 2621
	/// (the RID the upload transformator tables key this class by).
	/// </summary>
	internal class QAreaAdapter : AbstractAdapter
	{
		public QAreaAdapter(ASOM_v01.QArea transformer)
			: base(transformer, 2621u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new QAreaWriter(asObject);
		}
	}
}
