/*
 * Adapts the MArea transformer: a fixed class RID, plus an MAreaWriter that the base EStoAS
 * creates and hands over.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	internal class MAreaAdapter : AbstractAdapter
	{
		public MAreaAdapter(MArea transformer)
			: base(transformer, 2602u)
		{
		}

		/// <summary>
		/// One new writer is created per mapper and call.
		/// </summary>
		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new MAreaWriter(asObject);
		}
	}
}
