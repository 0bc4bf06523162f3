/*
 * Gathers, once in its constructor, everything a parallel make task needs for one controller:
 * values copied from the PLC info, services resolved through the controller's working context, the
 * unit manager, and fingerprint services from the program information's service provider.
 * Operations that need the PLC info itself are stored as closures, so later calls reach it without
 * a field holding it. The remaining methods turn a make selection into a compile scope and, when a
 * setting asks for it, run a consistency command on the controller. No service is resolved again
 * after construction.
 */
using System;
using System.Linq;

using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.LibraryStructureProcessing;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification.LegacyEventingAdapters;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DuplicateResolving;
using Siemens.Welrator.Lang.Symbols;

using Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Compiler;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.GlobalSearch;

using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;

using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Build.DI.TIA
{
	internal class ParallelMakeTaskDIContainer : IParallelMakeTaskServices
	{
		/// <summary>
		/// These delegates capture the constructor's plcInfo; the public methods below only invoke
		/// them.
		/// </summary>
		private readonly Func<IParallelMakeLogger, IDuplicateResolver> m_CreateDuplicateResolver;
		private readonly Func<SplFolder, ICoreObject> m_GetFolder;
		private readonly Func<ICoreObject[]> m_GetAllUnreferencedIDBOfLibElements;
		private readonly Func<uint, string> m_GetPipNameFromSystemConstants;
		private readonly Action m_ResetNextBuildLevel;

		/// <summary>
		/// Resolved in the constructor and used only by ExecuteCheckOnMake to create and run the
		/// consistency command.
		/// </summary>
		private readonly ICommandProcessor m_CommandProcessor;

		public ICoreObject ProgramBlocksFolder { get; }
		public ICoreObject ControllerTarget { get; }
		public PlcScope PlcScope { get; }

		public bool IsVPlc { get; }
		public IMDDService MDD { get; }
		public IBlockInfoFactory BlockInfoFactory { get; }
		public IProgramInformationSourceData ProgramInformationSourceData { get; }

		public IGenericAttributeSet IECPLExpandoData { get; }

		public VelvoTroLibTargetAccess LibAccess { get; }

		public VELVOTROLibraryServiceInternal PLCLibraryService { get; }

		public IIdentManagerProgramXRef IdentManagerProgramXRef { get; }

		public IMessagePathFactory MessagePathFactory { get; }

		public ISplSwUnitManager SplSwUnitManager { get; }

		public IMakeSystem MakeSystem { get; }

		public IAmbiguityDetector AmbiguityDetector { get; }
		public ICompilationServiceFactory CompilationServiceFactory { get; }
		public IGlobalSearchCompileNotifier GlobalSearchCompileNotifier { get; }
		public IUpdateFingerprints UpdateFingerprintBl { get; }
		public IFingerprintContainer FingerprintContainer { get; }
		public IBlockCompileSupportForward BlockCompileSupportForward { get; }
		public IResourceInformations ResourceInformation { get; }

		public ISettingsService SettingsService { get; }
		public IXRefConsistencyService XRefConsistencyService { get; }

		public IProDiagTargetPostCompileStep ProDiagTargetPostCompileStep { get; }
		public IGraphTextListManagerFactory GraphTextListManagerFactory { get; }

		public IDelayedSemanticTreeConsistencyValidator DelayedSemanticTreeConsistencyValidator
		{
			get;
		}

		/// <summary>
		/// Throws ArgumentNullException for a null plcInfo, ControllerTarget, blockInfoFactory or
		/// messagePathFactory; every other value is stored as it comes, including nulls.
		/// </summary>
		public ParallelMakeTaskDIContainer(VELVOTROInfo plcInfo, IBlockInfoFactory blockInfoFactory,
			IMessagePathFactory messagePathFactory)
		{

			if (plcInfo == null) throw new ArgumentNullException(nameof(plcInfo));

			this.ControllerTarget = plcInfo.ControllerTarget ?? throw new ArgumentNullException(nameof(plcInfo.ControllerTarget));
			this.BlockInfoFactory = blockInfoFactory ?? throw new ArgumentNullException(nameof(blockInfoFactory));
			this.MessagePathFactory = messagePathFactory ?? throw new ArgumentNullException(nameof(messagePathFactory));
			this.IsVPlc = plcInfo.IsVPlc;
			this.MDD = plcInfo.MDD;
			this.PlcScope = plcInfo.PlcScope;


			ICoreObject programInformation = plcInfo.ProgramInfo;
			this.ProgramInformationSourceData =
				programInformation.GetAttributeSet<IProgramInformationSourceData>();
			this.IECPLExpandoData = programInformation.GetIECPLExpandoData();

			this.ProgramBlocksFolder = plcInfo.ProgramBlocksFolder;
			this.LibAccess = plcInfo.PlcLibrary;

			IWorkingContext workingContext = ControllerTarget.GetWorkingContext();
			// Lookups use a DlcIds constant, a literal id string, or the type alone; a changed id
			// string must match the registration exactly.
			this.IdentManagerProgramXRef = workingContext.DlcResolver.Get<IIdentManagerProgramXRef>(DlcIds.Iecpl.IdentManagerProgramXRef);
            this.PLCLibraryService = workingContext.DlcResolver.Get<VELVOTROLibraryServiceInternal>(DlcIds.Iecpl.BlockLogic.PlcLibraryService);
			this.SettingsService = workingContext.DlcResolver.Get<ISettingsService>(DlcIds.Platform.CommonServices.SettingsService);
            this.DelayedSemanticTreeConsistencyValidator = workingContext.DlcResolver.Get<IDelayedSemanticTreeConsistencyValidator>();
			this.MakeSystem = workingContext.DlcResolver.Get<IMakeSystem>();
			this.m_CommandProcessor = workingContext.DlcResolver.Get<ICommandProcessor>();
            this.AmbiguityDetector = workingContext.DlcResolver.Get<IAmbiguityDetector>("Lang.Symbols.SemanticModel.AmbiguityDetector");
            this.ProDiagTargetPostCompileStep = workingContext.DlcResolver.Get<IProDiagTargetPostCompileStep>("SPL.ProDiag.TargetPostCompileStep");
            this.BlockCompileSupportForward = workingContext.DlcResolver.Get<IBlockCompileSupportForward>("Siemens.Simatic.PlcLanguages.BlockLogic.BlockUtilities");
            this.XRefConsistencyService = workingContext.DlcResolver.Get<IXRefConsistencyService>(DlcIds.Iecpl.CrossRef.ConsistencyService);
			this.CompilationServiceFactory = workingContext.DlcResolver.Get<ICompilationServiceFactory>();
            this.ResourceInformation = workingContext.DlcResolver.Get<IResourceInformations>("Siemens.Simatic.PlcLanguages.PLCrossRef.ResourcesFactory");
            this.GraphTextListManagerFactory = workingContext.DlcResolver.Get<IGraphTextListManagerFactory>("GraphBlockLogic.GraphTextListManagerFactory");
            this.GlobalSearchCompileNotifier = workingContext.DlcResolver.Get<IGlobalSearchCompileNotifier>("Siemens.Simatic.PlcLanguages.GlobalSearch.SPLSearchDataProvider");

			// CreateCompileScope uses this with the null-conditional operator, so a missing unit
			// service does not stop scope creation there.
			this.SplSwUnitManager = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).
				GetUnitService<ISplSwUnitManager>(plcInfo.ControllerTarget);

            // The hard casts throw InvalidCastException if the program information is no
            // IServiceProvider or a service is of another type; a service that is not offered
            // leaves its property null.
            IServiceProvider serviceProvider = (IServiceProvider)programInformation;
			this.UpdateFingerprintBl = (IUpdateFingerprints)serviceProvider.GetService(typeof(IUpdateFingerprints));
			this.FingerprintContainer = (IFingerprintContainer)serviceProvider.GetService(typeof(IFingerprintContainer));

            // Each call creates a new DuplicateResolver bound to the logger passed in, so
            // resolvers are not shared between loggers.
            m_CreateDuplicateResolver = (logger) =>
				new DuplicateResolver(new DuplicateResolverServices(plcInfo, logger));

			this.m_GetFolder = splFolder => plcInfo.GetFolder(splFolder, null);

			// Reads the IdentManagerProgramXRef property when invoked, not when the closure is
			// built.
			this.m_GetAllUnreferencedIDBOfLibElements = () =>
				IdentManagerProgramXRef.GetAllUnreferencedIDBOfLibElements(plcInfo);

			this.m_GetPipNameFromSystemConstants = pip => OBEventUtilities.GetPipNameFromSystemConstants(plcInfo, pip);

			// Acts on the captured plcInfo each time ResetNextBuildLevel is called.
			this.m_ResetNextBuildLevel = () => { ProgramInformation.ResetNextBuildLevel(plcInfo); };
		}

		public IDuplicateResolver CreateDuplicateResolver(IParallelMakeLogger logger)
			=> m_CreateDuplicateResolver(logger);

		public ICoreObject GetFolder(SplFolder splFolder) => m_GetFolder(splFolder);

		public ICoreObject[] GetAllUnreferencedIDBOfLibElements() => m_GetAllUnreferencedIDBOfLibElements();

		public string GetPipNameFromSystemConstants(uint pip) => m_GetPipNameFromSystemConstants(pip);

		public void ResetNextBuildLevel()
			=> m_ResetNextBuildLevel();

		/// <summary>
		/// Maps the selection's scope to a CompileScope; Undef throws ArgumentException and an
		/// unknown enum value throws ArgumentOutOfRangeException. A whole-PLC selection is always
		/// Complete with no units listed.
		/// </summary>
		public CompileScope CreateCompileScope(IParallelMakeSelection selection)
		{
			CompileScope compileScope = new CompileScope();

			switch (selection.Scope)
			{
				case ParallelMakeScope.Undef:
					throw new ArgumentException("ParallelMakeScope is not defined (Undef)");

				case ParallelMakeScope.Blocks:
					// Only the first selected block decides the scope: if it lies in unit U, the
					// scope holds U and is IncrementalWithExistingPlcUnits; outside any unit it is
					// IncrementalWithoutPlcUnits; with no blocks it is Invalid.
					var block = selection.ObjectsInScope.FirstOrDefault();

					ICoreObject containingUnit = block == null
						? null
						: SplSwUnitManager?.GetContainingUnit(block.CoreObject).CoreObject;

					if (block == null)
					{
						compileScope.Identifier = ScopeIdentifier.Invalid;
					}
					else if (containingUnit != null)
					{
						compileScope.Units.Add(containingUnit);
						compileScope.Identifier = ScopeIdentifier.IncrementalWithExistingPlcUnits;
					}
					else
					{
						compileScope.Identifier = ScopeIdentifier.IncrementalWithoutPlcUnits;
					}
					break;

				case ParallelMakeScope.Units:
					// Counts are compared: with three units in the project and all three selected,
					// the scope is Complete and lists no units; with two of three, both are added
					// and the scope is incremental. Without a unit manager the comparison is
					// false, so the selected units are listed.
					if (SplSwUnitManager?.GetUnits(false).Count == selection.UnitsInSelection.Count)
					{
						compileScope.Identifier = ScopeIdentifier.Complete;
					}
					else
					{
						compileScope.Units.AddRange(selection.UnitsInSelection);
						compileScope.Identifier = ScopeIdentifier.IncrementalWithExistingPlcUnits;
					}
					break;

				case ParallelMakeScope.Plc:
					compileScope.Identifier = ScopeIdentifier.Complete;
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			return compileScope;
		}

		/// <summary>
		/// Does nothing unless the setting exists and is true; a missing setting counts as false.
		/// </summary>
		public void ExecuteCheckOnMake(IParallelMakeLogger logger)
		{
			bool checkOnMake = false;

			if (SettingsService.SettingExists("Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnMake"))
			{
				checkOnMake = SettingsService.GetValue<bool>("Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnMake");
			}

			if (checkOnMake)
			{

				// The logger must also implement LoggerForEventing.ILoggerInfoForEventing,
				// otherwise this cast throws; its root message becomes the parent message cell.
				NameObjectCollection args = new NameObjectCollection()
				{
					{ "ParentMessageCell", ((LoggerForEventing.ILoggerInfoForEventing)logger).RootMessage },
					{ "FeedbackContext", logger.FeedbackContext }
				};
				// The command is created for the controller target alone and executed at once
				// through the same processor.
				ICommand command = m_CommandProcessor.CreateCommand("IECPL.Consistency.DoCheckOnMake", new[] { ControllerTarget }, args);
				m_CommandProcessor.Execute(command);
			}
		}
	}
}
