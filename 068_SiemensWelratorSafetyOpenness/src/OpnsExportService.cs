/*
 * Decides whether Openness may export an object. Objects that the failsafe object factory cannot
 * turn into an IFObject are always allowed, and failsafe objects must pass every export check.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Openness
{
	internal class OpnsExportService : AbstractDlc, IOpnsExportService
	{
		private OpnsExportService()
		{
		}

		protected override void OnPostAttach()
		{
			Register<IOpennessFactory, OpennessFactory>();
		}
		
		public bool IsExportAllowed(ICoreObject objectToExport)
		{
			var factory = Resolve<IOpennessFactory>();
			if (((IAbstractFailsafeObjectFactory<ICoreObject>)FailsafeObjectFactory).TryCreate<IFObject>(objectToExport, out var fObject))
			{
				// All stops at the first disallowed check. An IFObject that is not a block
				// produces no checks, so it passes because All over an empty sequence is true.
				return factory.CreateExportChecks(fObject).All(t => t.IsAllowed);
			}
			return true;
		}
	}
}
