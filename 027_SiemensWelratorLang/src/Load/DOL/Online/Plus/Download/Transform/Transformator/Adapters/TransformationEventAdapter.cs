using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of a transformation event to the writer for class RID 8398
	/// (the RID the upload transformator tables key this class by).
	/// </summary>
	internal class TransformationEventAdapter : AbstractAdapter
	{
		public TransformationEventAdapter(ASOM_v06.TransformationEvent transformer)
			: base(transformer, 8398u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new TransformationEventWriter(asObject);
		}
	}
}
