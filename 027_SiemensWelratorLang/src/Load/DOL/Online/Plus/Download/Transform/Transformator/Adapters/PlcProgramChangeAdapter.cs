/*
 * Adapts the PlcProgramChange transformer with a fixed class RID, exposed through ClassRid, and a
 * PlcProgramChangeWriter for the base EStoAS call.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	internal class PlcProgramChangeAdapter : AbstractAdapter
	{
		public PlcProgramChangeAdapter(PlcProgramChange transformer)
			: base(transformer, 8040u)
		{
		}

		/// <summary>
		/// The writer wraps the mapper given to that call only.
		/// </summary>
		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new PlcProgramChangeWriter(asObject);
		}
	}
}
