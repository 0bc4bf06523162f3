using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of a PLC data type to the writer for class RID 3932
	/// (the RID the upload transformator tables key this class by).
	/// </summary>
	internal class UDTAdapter : AbstractAdapter
	{
		public UDTAdapter(ASOM_v02.UDT transformer)
			: base(transformer, 3932u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new UDTWriter(asObject);
		}
	}
}
