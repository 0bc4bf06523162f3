using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of the transformation OB to its writer. The class RID of the transformation OB is not
	/// in this tree (the upload transformator tables key no class by it); the one here is free in it (after the
	/// upload's Constants), so no object of another class matches this adapter, and a transformation OB the device
	/// reports under the model's RID falls to the generic OB adapter after it.
	/// </summary>
	internal class TransformationOBAdapter : AbstractAdapter
	{
		public TransformationOBAdapter(ASOM_v06.TransformationOB transformer)
			: base(transformer, 9109u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new TransformationOBWriter(asObject);
		}
	}
}
