/*
 * Builds the sequences of checks and update actions that the Openness import and export services
 * run on a failsafe object; the runtime type of the object decides what is produced. Every method
 * is a lazy iterator, so objects are created, and services resolved, only while the caller
 * enumerates the result.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Openness.DataExchangeChecks;
using Siemens.Welrator.Safety.Openness.UpdateActions;

namespace Siemens.Welrator.Safety.Openness
{
	internal class OpennessFactory : AbstractFactory, IOpennessFactory
	{
		public OpennessFactory(IServiceContainer serviceContainer) : base(serviceContainer) { }

		/// <summary>
		/// A non-block object yields an empty sequence. The license service is resolved only when
		/// enumeration reaches the block case.
		/// </summary>
		public IEnumerable<IOpnsDataExchangeCheck> CheckForValidSafetyLicense(IFObject fObject)
		{
			if (fObject is IFBlock block)
			{
				yield return new LicenseCheck(block, Resolve<IFailsafeLicenseService>());
			}
		}

		public IEnumerable<IOpnsDataExchangeCheck> CreateImportChecks(IFObject fObject)
		{
			if (fObject is IFBlock block)
			{
				yield return new IsFObjectOnIsFCpuCheck(block);
			}

			// A UDT is checked only if it is failsafe compliant. The two tests are independent, so
			// an object that is both a block and a UDT yields two checks.
			if (fObject is IUdt udt && udt.IsFailsafeCompliant)
			{
				yield return new IsFObjectOnIsFCpuCheck(udt);
			}
		}

		/// <summary>
		/// A block gets two export checks; every other object gets none, so the export service
		/// allows it.
		/// </summary>
		public IEnumerable<IOpnsDataExchangeCheck> CreateExportChecks(IFObject fObject)
		{
			if (fObject is IFBlock fBlock)
			{
				yield return new SystemGeneratedExportCheck(fBlock);
				yield return new SystemLibraryExportCheck(fBlock);
			}
		}

		public IEnumerable<IOpnsUpdateAction> CreateUpdateActions(IFObject fObject)
		{
			if (fObject is IFBlock block)
			{
				yield return new UpdateRtgMainSafetyBlockLink(block, Resolve<IRuntimegroupLogic>());
			}
		}

		/// <summary>
		/// Registers the two services that the iterators above resolve.
		/// </summary>
		protected override void RegisterServices()
		{
			Register<IRuntimegroupLogic>(Dlcs.RuntimegroupLogic);
			Register<IFailsafeLicenseService>(Dlcs.FailsafeLicenseService);
		}
	}
}
