/*
 * Adapts the IpoEvent transformer with a fixed class RID and an IpoEventWriter for the common
 * EStoAS route.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	internal class IpoEventAdapter : AbstractAdapter
	{
		public IpoEventAdapter(IpoEvent transformer)
			: base(transformer, 4642u)
		{
		}

		/// <summary>
		/// The base class calls this once per EStoAS, after the mapper and context have passed
		/// their null checks.
		/// </summary>
		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new IpoEventWriter(asObject);
		}
	}
}
