/*
 * Connects the LookAheadOB transformer to its fixed class RID and to a LookAheadOBWriter used on
 * each EStoAS call.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	internal class LookAheadOBAdapter : AbstractAdapter
	{
		public LookAheadOBAdapter(LookAheadOB transformer)
			: base(transformer, 8440u)
		{
		}

		/// <summary>
		/// Reached only after the base class has checked the mapper and context for null.
		/// </summary>
		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new LookAheadOBWriter(asObject);
		}
	}
}
