/*
 * Chooses and builds the concrete PLC migration object for a source and target CPU. The
 * constructor fills an ordered list of builders once. CreateConcreteFailsafePlcMigration
 * classifies both CPUs as fail-safe or not and asks each builder, in list order, whether it
 * accepts that pair. The first builder that accepts gets the services resolved from the container
 * together with both CPUs. Services are resolved only after a builder has accepted, so a pair that
 * no builder accepts resolves nothing beyond the classifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PlcMigration;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal; 
using Siemens.Welrator.Safety.Interface.FOM.SafetyAdministration;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.UserAction;
using Siemens.Welrator.Safety.Interfaces;



namespace Siemens.Welrator.Safety.Core.PlcMigration
{
	/// <summary>
	/// Factory for plc migration business logic
	/// </summary>
	internal class FailsafePlcMigrationBlFactory: AbstractFactory, IFailsafePlcMigrationBlFactory
	{
		/// <summary>
		/// Builders in priority order; the first whose CanBuild returns true wins, so reordering
		/// them changes which migration a pair gets.
		/// </summary>
		private readonly List<ICanBuildPlcMigrationForTargets> m_PlcMigrationBuilders;


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serviceContainer">service container</param>
		public FailsafePlcMigrationBlFactory(IServiceContainer serviceContainer) : base(serviceContainer)
		{
			// Copying into a List runs the iterator to completion here. The DLC lookup and its
			// more-than-one check therefore happen, and can throw, when the factory is constructed
			// rather than on the first migration.
			m_PlcMigrationBuilders = new List<ICanBuildPlcMigrationForTargets>(GetBuildPlcMigrationForTargets());
		}
		/// <summary>
		/// register services
		/// </summary>
		protected override void RegisterServices()
		{
			Register<IClassifier>(Dlcs.FailsafeClassifierService);
			Register<ICommandProcessor>(Dlcs.CommandProcessor);
			Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
			Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
			Register<ICoreUserActionService>(Dlcs.CoreUserActionService);
			Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);

		}

		/// <summary>
		/// Creates the concrete plc migration
		/// </summary>
		/// <param name="sourceCpu">Source Cpu</param>
		/// <param name="targetCpu">Target Cpu</param>
		/// <param name="migrationServices">plc migration services</param>
		/// <returns>concrete plc migration</returns>
		public IConcretePlcMigration CreateConcreteFailsafePlcMigration(ICoreObject sourceCpu, ICoreObject targetCpu, IFailsafePlcMigrationServices migrationServices)
		{
			IClassifier failsafeClassifierService = Resolve<IClassifier>();
			// A CPU counts as fail-safe only when the classifier returns InFSDomain (in its domain); any other
			// result treats it as standard.
			bool isSourceCpuInFireWallDomain = failsafeClassifierService.IsInDomain(sourceCpu) == ClassifierResult.InFSDomain;
			bool isTargetCpuInFireWallDomain = failsafeClassifierService.IsInDomain(targetCpu) == ClassifierResult.InFSDomain;

			foreach (ICanBuildPlcMigrationForTargets t in m_PlcMigrationBuilders)
			{
				// Example: the source is in the F domain, the target is not, and the target is an
				// NCU. The all-fail-safe builder refuses because the target is not F, the NCU
				// builder accepts, and the general fail-safe-to-standard builder is never asked.
				if (t.CanBuild(targetCpu, isSourceCpuInFireWallDomain, isTargetCpuInFireWallDomain))
				{
					// Services are resolved on each call, and only once a builder has accepted;
					// the chosen builder alone decides how the migration is constructed.
					return t.BuildConcretePlcMigration(
						Resolve<ICommandProcessor>(),
						migrationServices,
						Resolve<IBlockService>(),
						Resolve<IBlockGenerationService>(),
						Resolve<IFailsafeObjectFactory>(),
						sourceCpu,
						targetCpu,
						Resolve<ICoreUserActionService>(),
						Resolve<IHwcnInfo>());
				}
			}
			// Reached only when no builder in the list accepts the source/target combination.
			throw new InvalidOperationException("No Builder for PLC-Migration found for the given Targets");
		}

		private IEnumerable<ICanBuildPlcMigrationForTargets> GetBuildPlcMigrationForTargets()
		{
			// First entry, taken whenever both CPUs are classified fail-safe.
			yield return new FailsafeToFailsafeTargetsBuilder();

			IDlcManager dlcManager = DlcManager;

			// Loads every DLC that implements the capability-activation interface. Cast is
			// deferred, so Count, Any and Single below each enumerate this sequence again.
			IEnumerable<ISinumerikFCapabilityActivation> sinumerikFCapabilityActivations = dlcManager.Load(new DlcLoadFilter { InterfaceIds = new[] { typeof(ISinumerikFCapabilityActivation).FullName } }).Cast<ISinumerikFCapabilityActivation>();

			// Zero or one client is allowed; two or more make construction of the factory fail.
			if (sinumerikFCapabilityActivations.Count() > 1)
			{
				throw new InvalidOperationException("Either no or exactly one client expected implementing ISinumerikFCapabilityActivation");
			}

			if (sinumerikFCapabilityActivations.Any())
			{
				// Added only when a client exists. It must come before the fail-safe-to-standard
				// builder, because both accept an F source with a non-F target and the earlier one
				// wins.
				yield return new FailsafeToFailsafeSinumerikNcuPlcMigrationBuilder(sinumerikFCapabilityActivations.Single());
			}

			// With the first builder, these three cover the remaining combinations of the two
			// fail-safe flags, one builder per combination.
			yield return new FailsafeToStandardPlcMigrationBuilder();
			yield return new StandardToStandardPlcMigrationBuilder();
			yield return new StandardToFailsafePlcMigrationBuilder();
		}
	}
}
