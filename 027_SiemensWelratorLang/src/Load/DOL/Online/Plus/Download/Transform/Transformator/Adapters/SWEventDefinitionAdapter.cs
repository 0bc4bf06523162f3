using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	/// <summary>
	/// Maps the ES transformer of a software event definition to the writer for class RID 3744
	/// (the RID the upload transformator tables key this class by).
	/// </summary>
	internal class SWEventDefinitionAdapter : AbstractAdapter
	{
		public SWEventDefinitionAdapter(ASOM_v01.SWEventDefinition transformer)
			: base(transformer, 3744u)
		{
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new SWEventDefinitionWriter(asObject);
		}
	}
}
