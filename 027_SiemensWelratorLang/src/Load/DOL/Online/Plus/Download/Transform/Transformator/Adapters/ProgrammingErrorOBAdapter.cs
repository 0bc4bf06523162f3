/*
 * Adapts the ProgrammingErrorOB transformer to the common adapter interface with a fixed class
 * RID. Each EStoAS call gets a ProgrammingErrorOBWriter from here.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	internal class ProgrammingErrorOBAdapter : AbstractAdapter
	{
		public ProgrammingErrorOBAdapter(ProgrammingErrorOB transformer)
			: base(transformer, 2648u)
		{
		}


		/// <summary>
		/// The writer is created only after the base class has rejected a null mapper or context.
		/// </summary>
		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new ProgrammingErrorOBWriter(asObject);
		}
	}
}
