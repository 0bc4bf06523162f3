/*
 * Builds the compile work objects of the safety compiler and the helpers they need.
 * RegisterServices binds interfaces to service identifiers or concrete classes, and the many
 * Resolve calls then hand those out. CreateFCompileBl is the main path. It wraps the incoming
 * command and data in an FCompileData and asks the determiner factory which CompileType applies.
 * CreateCompile then dispatches on type and step (Pre, Main, Post) to one of the Create*Compile
 * methods. Clients loaded by interface name are cached per type in m_ClientsOfTypeMap, so each
 * interface is loaded once and then reused by later compile objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Compile4TypeCreation;
using Siemens.Welrator.Safety.Compiler.Plus.BlockCompile;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.PostCompile;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.Blocks;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.Determination;
using Siemens.Welrator.Safety.Compiler.Plus.Determination.Factories;
using Siemens.Welrator.Safety.Compiler.SemanticCheck;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Communication;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Lang.Make;
using FOMFactory = Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory;
using Siemens.Welrator.Safety.Interface.Classifier;
using ICompileCommonData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileCommonData;
using ICompileData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileData;


namespace Siemens.Welrator.Safety.Compiler.Plus.Factory
{
	/// <summary>
	/// Factory class to create all new compile classes.
	/// This class is a central class of the basic compile interface (bl).
	/// </summary>
	/// <creation date="19.07.2016"/>
	internal class PlusCompileBlFactory : AbstractFactory, IPlusCompileBlFactory
	{
		/// <summary>
		/// Maps a requested interface type to the sequence InitializeClientsOfType returned for it.
		/// It is filled on first request in GetClientsOfType and kept for the factory's lifetime.
		/// Values are stored as IEnumerable&lt;object&gt; so one dictionary can hold every T, and
		/// they are cast back on read.
		/// </summary>
		private readonly Dictionary<Type, IEnumerable<object>> m_ClientsOfTypeMap;

		/// <summary>
		/// Gets the failsafe object info container factory.
		/// </summary>
		/// <returns></returns>
		/// <creation date="19.07.2016"/>
		private FOMFactory FailsafeObjectFactory
		{
			// Resolved on every access rather than stored, so each filter and FCompileData
			// receives what the container returns for FOMFactory at that moment.
			get { return Resolve<FOMFactory>(); }
		}

		/// <summary>
		/// Creates a new instance of the <see cref="PlusCompileBlFactory" /> class.
		/// </summary>
		/// <param name="serviceContainer">The service container.</param>
		/// <creation date="11.08.2016"/>
		public PlusCompileBlFactory(IServiceContainer serviceContainer)
			: base(serviceContainer)
		{
			// Starts empty; entries appear only when a compile path asks for clients of a type.
			m_ClientsOfTypeMap = new Dictionary<Type, IEnumerable<object>>();
		}

		/// <summary>
		/// Registers services.
		/// </summary>
		protected override void RegisterServices()
		{
			// Each Register call binds an interface to a service identifier from Dlcs. The Resolve
			// calls in the Create methods rely on these bindings, so a new dependency resolved
			// there needs a matching entry here.
			Register<IReleaseManagementService>(Dlcs.ReleaseManagementService);
			Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
			Register<ICommandProcessor>(Dlcs.CommandProcessor);
			Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);
			Register<IConsistencyCheckService>(Dlcs.ConsistencyCheckService);
			Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
			Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
			Register<IFailsafeAccessControl>(Dlcs.FailsafeAccessControl);
			Register<ICompilerFlagService>(Dlcs.CompilerFlagService);
			Register<IBulkService>(Dlcs.BulkService);
			Register<IFailsafeLogService>(Dlcs.FailsafeLogService);
			// IOverallSignatureEvent is bound to the same identifier as IConsistencyCheckService,
			// so both interfaces are served from that one service entry.
			Register<IOverallSignatureEvent>(Dlcs.ConsistencyCheckService);
			Register<ITreeBuilder>(Dlcs.TreeBuilderService);
			// IBlockPatcher here and IProductExtender below are bound by literal identifier
			// strings rather than Dlcs constants, so renaming either service needs an edit to the
			// string.
			Register<IBlockPatcher>("SPL.Make.BlockPatcher");
			Register<ICompileFeedbackProvider>(Dlcs.CompileFeedbackProvider);
			Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
            Register<IUserKnowHowProtectionStorageService>(Dlcs.UserKnowHowProtectionStorageService);

			// The two-type form binds an interface to a concrete class named in the using
			// directives, not to an external service identifier.
			Register<ISemanticCheckerFactory, SemanticCheckerFactory>();
			Register<ICodedBlocksGeneratorFactory, CodedBlocksGeneratorFactory>();
			Register<IFMakeBlFactory, FMakeBlFactory>();
			Register<IFastCommissioningCheckFactory, FastCommissioningCheckFactory>();
			Register<ICompileDeterminerFactory, CompileDeterminerFactory>();

			Register<ILibraryDisplayVersionSerivce>(Dlcs.LibraryDisplayVersionSerivce);
			Register<IFailsafeClassifierCache>(Dlcs.FailsafeClassifierService);
            Register<IRuntimegroupLogic>(Dlcs.RuntimegroupLogic);
            Register<IFlexibleF_LinkService>(Dlcs.FlexibleF_LinkService);
            Register<ICodeGenerator>(Dlcs.CodeGeneratorService);
            Register<IFailsafeAccessControlProviderService>(Dlcs.FailsafeAccessControlProviderService);
            Register<IProductExtender>("Siemens.Welrator.Safety.Common.ProductExtender");
		}

		/// <summary>
		/// Creates a compile object for compiling a whole cpu.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="compileData">The compile data.</param>
		/// <param name="compileCommonData">common data</param>
		/// <param name="messagePathFactory"></param>
		/// <param name="domainServiceProcessState"></param>
		/// <param name="fCompileStep"></param>
		/// <returns>
		/// An compile object used to start the compilation.
		/// </returns>
		/// <creation date="19.07.2016"/>
		public IFCompile CreateFCompileBl(ICommand command, ICompileData compileData, ICompileCommonData compileCommonData, IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState, FCompileStep fCompileStep)
		{
            // FCompileData is built once and shared by the determination context and by the
            // compile object returned at the end.
            ICompileDeterminerFactory determinerFactory = Resolve<ICompileDeterminerFactory>();
            IFCompileData fCompileData = CreateFCompileData(command, compileData, compileCommonData, messagePathFactory, domainServiceProcessState);
            ICompileDeterminationContext compileDetermination = determinerFactory.CreateCompileDeterminationContext(fCompileData);
            // FirstOrDefault picks the first determiner whose HandlesCompile accepts the context,
            // so the order returned by CreateCompileDeterminer decides when several match. If none
            // accepts, the null check below throws instead of compiling.
            CompileDeterminerBase compileDeterminer = determinerFactory.CreateCompileDeterminer().FirstOrDefault(t => t.HandlesCompile(compileDetermination));
            if (compileDeterminer == null)
                throw new InvalidOperationException("Did not found a CompileDeterminerBase for given compile compileDeterminationContext!");

            // The determiner only supplies the CompileType; the caller's step selects Pre, Main or
            // Post. Example: a determiner reporting Delta with step Main yields a MainCompileBl.
            return CreateCompile(fCompileData, fCompileStep, compileDeterminer.CompileType);
		}

		/// <summary>
		/// Creates a compile filter.
		/// </summary>
		/// <param name="cpu">The main safety cpu.</param>
		/// <returns></returns>
		public FCompileFilterBase CreateFCodedCompileFilter(IUnspecificCpu cpu)
		{
			// Each filter method builds a new filter from the current failsafe object factory and
			// the given cpu. The five methods differ only in the concrete filter class.
			return new FCodedCompileFilter (FailsafeObjectFactory, cpu);
		}

		/// <summary>
		/// Creates a plain compile filter.
		/// </summary>
		/// <param name="cpu">The main safety cpu.</param>
		/// <returns>A <see cref="FCompileFilterBase"/> for plain blocks.</returns>
		public FCompileFilterBase CreateFPlainCompileFilter(IUnspecificCpu cpu)
		{
			return new FPlainCompileFilter(FailsafeObjectFactory, cpu);
		}

		/// <summary>
		/// Creates a compile filter with objects for coded and plain mode.
		/// </summary>
		/// <param name="cpu">The main safety cpu.</param>
		/// <returns></returns>
		public FCompileFilterBase CreateFCodedAndPlainCompileFilter(IUnspecificCpu cpu)
		{
			return new FCodedAndPlainCompileFilter(FailsafeObjectFactory, cpu);
		}

		/// <summary>
		/// Creates a compile filter with objects for coded and plain mode including standard objects.
		/// </summary>
		/// <param name="cpu">The main safety cpu.</param>
		/// <returns></returns>
		public FCompileFilterBase CreateFCodedAndPlainWithStandardCompileFilter(IUnspecificCpu cpu)
		{
			return new FCodedAndPlainWithStandardCompileFilter(FailsafeObjectFactory, cpu);
		}
		
		/// <summary>
		/// Creates a disabled compile filter.
		/// </summary>
		/// <param name="cpu">The main safety cpu.</param>
		/// <returns></returns>
		public FCompileFilterBase CreateFDisabledCompileFilter(IUnspecificCpu cpu)
		{
			return new FDisabledCompileFilter(FailsafeObjectFactory, cpu);
		}

        /// <summary>
        /// Creates pre compile condition checks
        /// </summary>
        /// <param name="compileFeedback">The compile feedback.</param>
        /// <returns></returns>
        public IEnumerable<IPreCompileConditionCheck> CreatePreCompileConditionChecks(ICompileFeedback compileFeedback)
        {
            // The DisablePreCompileChecks developer setting skips every check, including the
            // extension checks below. The same setting is also passed to PreBlockCompile in
            // CreatePreCompile.
            if (Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.DisablePreCompileChecks))
            {
                return Enumerable.Empty<IPreCompileConditionCheck>();
            }

            // Every built-in check reports to the same compileFeedback. The list keeps this order,
            // and extension checks are appended after it.
            var preCompileConditionChecks = new List<IPreCompileConditionCheck>
            {
                new CheckCompatibilityVersion(compileFeedback, Resolve<IReleaseManagementService>()),
                new CheckForIncompatibleSafetySystemVersions(compileFeedback, Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus),
                new CheckForUncopiedIdbBlocksInUserKnowHowProtectedBlocks(compileFeedback),
                new CheckRuntimegroupConsistency(compileFeedback, Resolve<IRuntimegroupLogic>()),
                new CheckForIncompatibleLibInstructionsInKhpBlocks(compileFeedback, Resolve<ILibraryDisplayVersionSerivce>()),
                new CheckEditModeForTemporaryUnlockedTypedKhpBlock(compileFeedback),
                new CheckCommunications(compileFeedback, Resolve<ICodeGenerator>()),
                new CheckInvalidInstanceDataBlocks(compileFeedback),
                new CheckFModuleCollision(compileFeedback)
            };

            // Each IPreCompileCheckExtension from the product extender adds its own checks for the
            // same feedback, in the order the extender returns them. With no extension checks,
            // only the nine built-in checks are returned.
            foreach (var preCompileCheckExtension in Resolve<IProductExtender>().Get<IPreCompileCheckExtension>())
            {
                preCompileConditionChecks.AddRange(preCompileCheckExtension.GetPreCompileExtensionChecks(compileFeedback));
            }

            return preCompileConditionChecks;
        }

        #region Create
		/// <summary>
		/// Creates an <see cref="IFCompile"/> work package for the given <see cref="FCompileStep"/> and <see cref="CompileType"/>.
		/// </summary>
		/// <param name="fCompileStep">step to create compile for.</param>
		/// <param name="compileType"></param>
        /// <param name="fCompileData"></param>
		/// <returns>An object derived from <see cref="IFCompile"/> is returned.</returns>
		private IFCompile CreateCompile(IFCompileData fCompileData, FCompileStep fCompileStep, CompileType compileType)
		{
			// CompileType.NoCompile is tested before the step, so it yields a NoCompile for every
			// step, even a step value the inner switch would reject. Every other type is routed by
			// step first and by type second.
			switch (compileType)
			{
				case CompileType.NoCompile:
					return new NoCompile(fCompileData, this);
				default:
					switch (fCompileStep)
					{
						case FCompileStep.Pre:
							return CreatePreCompile(fCompileData, compileType);
						case FCompileStep.Main:
							return CreateMainCompile(fCompileData, compileType);
						case FCompileStep.Post:
							return CreatePostCompile(fCompileData, compileType);
						default:
							throw new InvalidOperationException($"No compile available for compile step {fCompileStep}.");
					}
			}
		}

        /// <summary>
        /// Createses the pre compile for the specified <see cref="CompileType"/>.
        /// </summary>
        /// <param name="fCompileData"></param>
        /// <param name="compileType">Type of the pre compile.</param>
        /// <returns>A <see cref="IFCompile" /> object according to the <see cref="CompileType" />.</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        private IFCompile CreatePreCompile(IFCompileData fCompileData, CompileType compileType)
		{
			// Full and Delta share one PreCompileBl, which receives the type and so can tell them
			// apart. Block, Compile4TypeCreation and FastCommissioningDelta each get their own pre
			// compile class.
			switch (compileType)
			{
				case CompileType.FastCommissioningDelta:
					return new FastCommissioningPreCompile(fCompileData, this, GetKnowHowProtection(), Resolve<FOMFactory>(), CreateInvalidBlocksCleaner(), CreateFastCommissioningCheck());
				case CompileType.InternalSplExportProgramCompile:
                    // The export compile does no pre work, but its NoCompile still carries a plain
                    // compile filter with CompileFilterType.Init. Its main and post steps get a
                    // bare NoCompile instead.
                    return new NoCompile(fCompileData, this,CreateFPlainCompileFilter(fCompileData.Cpu), CompileFilterType.Init);
				case CompileType.Full:
				case CompileType.Delta:
                    // The notification and periphery-update clients are loaded on first use and
                    // reused afterwards. GetClientOfType throws unless exactly one
                    // IFPeripheryUpdate client is loaded. CreateSafetyCompileAddIn is called again
                    // for each PreCompileBl.
                    return new PreCompileBl(compileType, fCompileData, 
						GetKnowHowProtection(), 
                        GetClientsOfType<IStandardCompileNotification>(), 
                        GetClientOfType<IFPeripheryUpdate>(), 
                        Resolve<IFailsafeLogService>(), 
                        Resolve<IOverallSignatureEvent>(), 
                        this,
                        Resolve<IFailsafeDevSetting>(), 
                        Resolve<FOMFactory>(), 
                        Resolve<IFailsafeAccessControl>(),
                        Resolve<IUserKnowHowProtectionStorageService>(), 
                        CreateInvalidBlocksCleaner(),
                        Resolve<IFailsafeClassifierCache>(),
                        Resolve<IFlexibleF_LinkService>(),
                        Resolve<IFailsafeAccessControlProviderService>(), 
                        Resolve<IProductExtender>().Get<ISafetyCompilerExtension>(),
                        CreateSafetyCompileAddIn());
			    case CompileType.Compile4TypeCreation:
			        return new PreCompile4TypeCreation(fCompileData, this,
			            Resolve<ITreeBuilder>(),
                        Resolve<IConsistencyCheckService>(),
                        Resolve<ICompileFeedbackProvider>(),
                        Resolve<IFailsafeDevSetting>());
                case CompileType.Block:
                    // The DisablePreCompileChecks setting is read at creation time and passed as a
                    // flag. The block pre compile thus sees the same switch that empties
                    // CreatePreCompileConditionChecks.
                    return new PreBlockCompile(fCompileData, this, 
                        Resolve<IUserKnowHowProtectionStorageService>(), 
                        Resolve<IFailsafeAccessControl>(),
                        Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.DisablePreCompileChecks));
				default:
					// NoCompile never reaches this default, because CreateCompile handles it
					// first. As in the main and post switches, a CompileType value without a case
					// lands here and throws.
					throw new InvalidOperationException($"No compile available for compile type {compileType}.");
			}
		}

		/// <summary>
		/// Creates the main compile for the specified <see cref="CompileType"/>.
		/// </summary>
		/// <param name="fCompileData"></param>
		/// <param name="compileType">Type of the main compile.</param>
		/// <returns>A <see cref="IFCompile" /> object according to the <see cref="CompileType" />.</returns>
		/// <exception cref="System.InvalidOperationException"></exception>
		private IFCompile CreateMainCompile(IFCompileData fCompileData, CompileType compileType)
		{
			switch (compileType)
			{
				case CompileType.Full:
				case CompileType.Delta:
                    // Full and Delta share MainCompileBl. Its semantic check is built through
                    // CreateSemanticCheck, so the developer setting is read when the compile is
                    // created. Its update clients come from GetUpdateMainFCompileInfos.
                    return new MainCompileBl(compileType, fCompileData,
                        CreateSemanticCheck(),
                        GetClientsOfType<IFCompileNotifications>(),
                        GetUpdateMainFCompileInfos(),
                        Resolve<ICompilerFlagService>(),
                        CreateLibraryBlocksValidation(), 
                        Resolve<IFailsafeDevSetting>(), 
                        Resolve<ICodedBlocksGeneratorFactory>(), 
                        Resolve<ITreeBuilder>(), 
                        Resolve<IFailsafeAccessControl>(), 
                        Resolve<IFMakeBlFactory>(), 
                        this,
                        Resolve<IBulkService>(),
                        Resolve<IUserKnowHowProtectionStorageService>(),
                        Resolve<IFailsafeKnowHowProtection>()
                        );
                // These types have no main step work, so they get a bare NoCompile.
                case CompileType.Block:
			    case CompileType.Compile4TypeCreation:
			    case CompileType.InternalSplExportProgramCompile:
			        return new NoCompile(fCompileData, this);
			    case CompileType.FastCommissioningDelta:
                    // CreateFastCommissioningCheck returns a new instance on each call, so the
                    // fast commissioning pre and main compiles do not share one check service.
                    return new FastCommissioningMainCompile(compileType, fCompileData, CreateSemanticCheck(), Resolve<IFailsafeDevSetting>(), Resolve<ITreeBuilder>(), Resolve<IFailsafeAccessControl>(), this, Resolve<IBulkService>(), GetKnowHowProtection(), CreateFastCommissioningCheck());
				default:
					throw new InvalidOperationException($"No compile available for compile type {compileType}.");
			}
		}
		
		/// <summary>
		/// Creates the post compile for the specified <see cref="CompileType"/>.
		/// </summary>
		/// <param name="fCompileData"></param>
		/// <param name="compileType">Type of the post compile.</param>
		/// <returns>A <see cref="IFCompile" /> object according to the <see cref="CompileType" />.</returns>
		/// <exception cref="System.InvalidOperationException"></exception>
		private IFCompile CreatePostCompile(IFCompileData fCompileData, CompileType compileType)
		{
			switch (compileType)
			{
				case CompileType.Full:
				case CompileType.Delta:
                    // The post compile gets the system signature updater built on
                    // GetUpdatePostFCompileInfos. It also gets the same cached
                    // IStandardCompileNotification sequence that PreCompileBl received.
                    return new PostCompileBl(compileType, fCompileData,
                        GetKnowHowProtection(),
                        Resolve<ICommandProcessor>(),
                        Resolve<IFailsafeSignatureService>(),
                        Resolve<IConsistencyCheckService>(),
                        Resolve<IFailsafeLogService>(),
						 this,
                        Resolve<IFailsafeDevSetting>(),
                        Resolve<IFailsafeAccessControl>(),
                        Resolve<IUserKnowHowProtectionStorageService>(),
                        Resolve<IFailsafeClassifierCache>(),
                        CreateUnusedBlocksCleaner(), 
                        GetSystemSignatureUpdater(),
                        Resolve<IFailsafeAccessControlProviderService>(),
                        GetClientsOfType<IStandardCompileNotification>());
                case CompileType.Block:
                    // Block compiles do no post work, but the IChangelogServiceProvider is still
                    // looked up from the log service and passed to NoCompileWithFLog together with
                    // that service.
                    IFailsafeLogService logService = Resolve<IFailsafeLogService>();
                    IChangelogServiceProvider logProvider = logService.GetService<IChangelogServiceProvider>();
                    return new NoCompileWithFLog(fCompileData, this, logService, logProvider);
				case CompileType.Compile4TypeCreation:
			    case CompileType.InternalSplExportProgramCompile:
			        return new NoCompile(fCompileData, this);
				case CompileType.FastCommissioningDelta:
                    return new FastCommissioningPostCompile(fCompileData, this, Resolve<IFailsafeSignatureService>(), Resolve<IFailsafeKnowHowProtection>());
				default:
					throw new InvalidOperationException($"No compile available for compile type {compileType}.");
			}
		}
		#endregion
		
		private FCompileData CreateFCompileData(ICommand command, ICompileData compileData, ICompileCommonData compileCommonData, IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState)
		{
            // A new progress feedback is created for each FCompileData, so feedback objects are
            // not shared between compile runs started through CreateFCompileBl.
            return new FCompileData(command, compileData, compileCommonData, CreateUserFeedback(messagePathFactory, domainServiceProcessState), FailsafeObjectFactory);
		}

		/// <summary>
		/// Creates a new instance of <see cref="IProgressFeedback"/>
		/// </summary>
		/// <returns>New instance of <see cref="IProgressFeedback"/></returns>
		private IProgressFeedback CreateUserFeedback(IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState)
		{
			// CompileFeedback gets the caller's message path factory and the resolved command
			// processor; ProgressFeedback combines it with the process state.
			return new ProgressFeedback(domainServiceProcessState, new CompileFeedback(messagePathFactory, Resolve<ICommandProcessor>()));
		}
		
		/// <summary>
		/// Factory method for the invalid blocks cleaner.
		/// </summary>
		/// <returns>A new instance of <see cref="IInvalidBlocksCleaner"/></returns>
		/// <creation date="06.12.2016"/>
		private IInvalidBlocksCleaner CreateInvalidBlocksCleaner()
		{
			return new InvalidBlocksCleaner();
		}

		/// <summary>
		/// Factory method for the library blocks validation.
		/// </summary>
		/// <returns>A new instance of <see cref="ILibraryBlocksValidation"/></returns>
		/// <creation date="06.12.2016"/>
		private ILibraryBlocksValidation CreateLibraryBlocksValidation()
		{
			// Built anew for each MainCompileBl from four resolved services, including the block
			// patcher bound by a literal string in RegisterServices.
			return new LibraryBlocksValidation(
				Resolve<IFailsafeLibraryService>(),
				Resolve<IFailsafeObjectFactory>(),
				Resolve<IFailsafeDevSetting>(),
				Resolve<IBlockPatcher>());
		}

		/// <summary>
		/// Factory method for the semantic check.
		/// </summary>
		/// <returns>A new instance of <see cref="ISemanticCheckExecutor"/></returns>
		/// <creation date="15.12.2016"/>
		private ISemanticCheckExecutor CreateSemanticCheck()
		{
			// Both branches wrap their checker in SemanticCheckExecutor, so callers get the same
			// type whether the check runs or is disabled by the developer setting.
			if (IsSemanticCheckIsDisabled)
			{
				return new SemanticCheckExecutor(new DisabledSemanticCheck());
			}

			return new SemanticCheckExecutor(new SemanticCheckService(Resolve<ISemanticCheckerFactory>()));
		}

        /// <summary>
        /// Gets a value indicating whether semantic check is disabled by developer setting.
        /// </summary>
        /// <value>
        /// <c>true</c> if semantic check is disabled; otherwise, <c>false</c>.
        /// </value>
        /// <creation date="12.03.2017"/>
        private bool IsSemanticCheckIsDisabled
        {
            // Read from the developer setting on every access rather than stored, so the value is
            // taken each time a semantic check is created.
            get { return Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.DisableSemanticCheck); }
        }


        /// <summary>
        /// Factory method to create an instance of <see cref="IFastCommissioningCheckService"/>
        /// </summary>
        /// <returns>New instance of <see cref="IFastCommissioningCheckService"/></returns>
        /// <creation date="29.07.2019"/>
        private IFastCommissioningCheckService CreateFastCommissioningCheck()
        {
            // Returns a new service on each call, built from the registered check factory and
            // developer setting.
            return new FastCommissioningCheckService(Resolve<IFastCommissioningCheckFactory>(), Resolve<IFailsafeDevSetting>());
        }

        private ISafetyCompileWorkflowAddIn CreateSafetyCompileAddIn()
        {
            // Loads the add-in by identifier string on each call, queries the result as
            // IServiceProvider for ISafetyCompileWorkflowAddIn, and casts the service. A loaded
            // object that is not an IServiceProvider, or a service of another type, makes a cast
            // throw InvalidCastException.
            return (ISafetyCompileWorkflowAddIn)((IServiceProvider)DlcManager.Load("Siemens.Welrator.Safety.Compiler.Plus.PreCompile.SafetyCompileWorkflowAddIn")).GetService(typeof(ISafetyCompileWorkflowAddIn));
        }

        private IFailsafeKnowHowProtection GetKnowHowProtection()
		{
			// Resolves on each call. The pre, fast commissioning and post compiles get know-how
			// protection through here, while MainCompileBl and FastCommissioningPostCompile
			// resolve it directly.
			return Resolve<IFailsafeKnowHowProtection>();
		}

		#region UpdateDependentInfos

		private ISystemSignatureUpdater GetSystemSignatureUpdater()
		{
			// The updater receives the post-step update clients, which yield one
			// CompileTimeUpdateClient; the main step uses GetUpdateMainFCompileInfos instead.
			return new SystemSignatureUpdater(Resolve<IFailsafeSignatureService>(), Resolve<IFailsafeDevSetting>(), GetUpdatePostFCompileInfos());
		}

		private T GetClientOfType<T>()
		{
			// Single throws InvalidOperationException if zero or more than one client is loaded
			// for T, so this suits interfaces that must have exactly one provider.
			return GetClientsOfType<T>().Single();
		}

		private IEnumerable<T> GetClientsOfType<T>()
		{
			IEnumerable<object> clients;
			
			// On a miss, the sequence is created and stored before use; on a hit, the stored one
			// is returned, so InitializeClientsOfType runs once per T. Example: PreCompileBl and
			// PostCompileBl both request IStandardCompileNotification, and the second request
			// reuses the first entry.
			if (!m_ClientsOfTypeMap.TryGetValue(typeof(T), out clients))
			{
				clients = InitializeClientsOfType<T>().Cast<object>();
				m_ClientsOfTypeMap.Add(typeof(T), clients);
			}
			
			// Cast<T> restores the element type stored as object; this holds because each entry
			// was built for the same typeof(T) key.
			return clients.Cast<T>();
		}

		private IEnumerable<T> InitializeClientsOfType<T>()
		{
			// Asks DlcManager for every provider whose interface id equals the full name of T, for
			// example the full name of IFCompileNotifications. Cast<T> is lazy, so an element of
			// another type fails only when enumerated.
			return DlcManager.Load(new DlcLoadFilter { InterfaceIds = new[] { typeof(T).FullName } }).Cast<T>();
		}

		private IEnumerable<IUpdateFCompileInfo> GetUpdateMainFCompileInfos()
		{
			// An iterator body runs again on each enumeration, so enumerating this sequence twice
			// yields two different FailsafeMakeModelUpdateClient instances.
			yield return CreateModelUpdateClient();
		}

		private IEnumerable<IUpdateFCompileInfo> GetUpdatePostFCompileInfos()
		{
			// Uses the same iterator pattern, yielding one new CompileTimeUpdateClient per
			// enumeration.
			yield return CreateCompileTimeUpdateClient();
		}

		private IUnusedBlocksCleaner CreateUnusedBlocksCleaner()
		{
			// A new cleaner is created for each PostCompileBl, built on the resolved failsafe
			// object factory.
			return new UnusedBlocksCleaner(Resolve<IFailsafeObjectFactory>());
		}

		private IUpdateFCompileInfo CreateModelUpdateClient()
		{
			return new FailsafeMakeModelUpdateClient();
		}

		private IUpdateFCompileInfo CreateCompileTimeUpdateClient()
		{
			return new CompileTimeUpdateClient();
		}
		#endregion
    }
}
