/*
 * Connects the ContainerChanges transformer to a fixed class RID, exposed as ClassRid, and to the
 * ContainerChangesWriter it writes through.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	internal class ContainerChangesAdapter : AbstractAdapter
	{
		/// <summary>
		/// The base constructor rejects a null transformer with ArgumentNullException.
		/// </summary>
		public ContainerChangesAdapter(ContainerChanges transformer)
			: base(transformer, 8135u)
		{
		}


		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new ContainerChangesWriter(asObject);
		}
	}
}
