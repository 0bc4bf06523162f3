/*
 * Builds loggers for a CPU and attaches the handlers each kind of logger needs. RegisterServices
 * tells the base factory which key each service interface resolves to, and the private properties
 * call Resolve on every read instead of caching. Create always attaches the change-log handler,
 * and attaches the security handler only while the audit log is enabled. CreateConvertLogger
 * attaches only the conversion handler. Both start from CreateLogger, which checks the CPU and
 * runs the logger's default initialization before any handler is added.
 */
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Core.Log.Handler;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using System;
using System.Collections.Generic;
using ITiaChangelogHandler = global::Siemens.Welrator.Safety.Interface.ChangeHistory.ITiaChangelogHandler;

namespace Siemens.Welrator.Safety.Core.Log
{
	internal class LogFactory : AbstractFactory, ILogFactory
	{
		/// <summary>
		/// Each of these properties resolves its service anew on every read, so a handler built
		/// here receives whatever the container returns at that moment.
		/// </summary>
		private IFailsafeObjectFactory FailsafeObjectFactory
		{
			get
			{
				return this.Resolve<IFailsafeObjectFactory>();
			}
		}

		private ILogCreator LogCreator
		{
			get
			{
				return this.Resolve<ILogCreator>();
			}
		}

		private ILogListProvider LogListProvider
		{
			get
			{
				return this.Resolve<ILogListProvider>();
			}
		}

		private IFailsafeLogService FailsafeLogService
		{
			get
			{
				return this.Resolve<IFailsafeLogService>();
			}
		}

		private IFailsafeKnowHowFactory FailsafeKnowHowFactory
		{
			get
			{
				return this.Resolve<IFailsafeKnowHowFactory>();
			}
		}

		private ILibraryVersionService LibraryVersionService
		{
			get
			{
				return this.Resolve<ILibraryVersionService>();
			}
		}

		private IFailsafeReleaseManagementService FailsafeReleaseManagementService
		{
			get
			{
				return this.Resolve<IFailsafeReleaseManagementService>();
			}
		}

		private ISafetyGlobalSettings SafetyGlobalSettings
		{
			get
			{
				return this.Resolve<ISafetyGlobalSettings>();
			}
		}

		private IIecplTargetPublicFacade IecplTargetPublicFacade
		{
			get
			{
				return this.Resolve<IIecplTargetPublicFacade>();
			}
		}

		private IAuditLogWriter AuditLogWriter
		{
			get
			{
				return this.Resolve<IAuditLogWriter>();
			}
		}

		private Siemens.Automation.Basics.Resources.IResourceResolver ResourceResolver
		{
			get
			{
				return this.Resolve<Siemens.Automation.Basics.Resources.IResourceResolver>();
			}
		}

		public LogFactory(IServiceContainer serviceContainer) : base(serviceContainer)
		{
		}

		/// <summary>
		/// Maps service interfaces to the keys that Resolve later uses for them.
		/// </summary>
		protected override void RegisterServices()
		{
			this.Register<IFailsafeLogService>(Dlcs.FailsafeLogService);
			this.Register<ILogCreator>(Dlcs.PersistensLogginLogCreator);
			this.Register<ILogListProvider>(Dlcs.PersistensLogginLogListProvider);
			this.Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
			this.Register<ILibraryVersionService>(Dlcs.LibraryVersionService);
			this.Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
			this.Register<ISafetyGlobalSettings>(Dlcs.SafetyGlobalSettings);
			this.Register<IIecplTargetPublicFacade>(Dlcs.IecplUtilities);
			this.Register<IAuditLogWriter>(Dlcs.AuditLogWriter);
			this.Register<Siemens.Automation.Basics.Resources.IResourceResolver>(Dlcs.ResourceResolver);
		}

		public ILogger Create(IUnspecificCpu cpu)
		{
			// CreateLogger throws ArgumentNullException for a null CPU, before any handler is
			// built.
			ILogger logger = CreateLogger(cpu);
			// Added in every case; AddHandler drops it only if a handler with the same class name
			// is already present.
			logger.LogHandlerManager.AddHandler(this.CreateHandler<ITiaChangelogHandler>(cpu));
			// The audit-log setting is read only when the logger is created, so a later change of
			// the setting neither adds nor removes the security handler on this logger.
			if (AuditLogWriter.IsAuditLogEnabled())
			{
				logger.LogHandlerManager.AddHandler(this.CreateHandler<ISecurityLogHandler>(cpu));
			}
			return logger;
		}

		/// <summary>
		/// A logger with the conversion log handler alone (the F-Convert-Log's upgrade formatter, which writes the
		/// block signatures calculated before and after the upgrade).
		/// </summary>
		public ILogger CreateConvertLogger(IFCpu fCpu, IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> oldCalculatedSignaturesStorage, IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> newCalculatedSignaturesStorage)
		{
			// Unlike Create, this adds neither the change-log handler nor the security handler, so
			// only the conversion handler receives this logger's messages.
			ILogger logger = CreateLogger(fCpu);
			logger.LogHandlerManager.AddHandler(new TiaConvertLogHandler(fCpu, FailsafeObjectFactory, LogCreator, LogListProvider, FailsafeLogService,
				oldCalculatedSignaturesStorage, newCalculatedSignaturesStorage, FailsafeKnowHowFactory, LibraryVersionService,
				FailsafeReleaseManagementService, SafetyGlobalSettings, IecplTargetPublicFacade));
			return logger;
		}

		/// <summary>
		/// DefaultInitialization logs its Debug message while the publisher still has no handlers,
		/// so that message reaches none of the handlers added afterwards.
		/// </summary>
		private ILogger CreateLogger(IUnspecificCpu cpu)
		{
			if (cpu == null)
			{
				throw new ArgumentNullException("cpu");
			}
			Logger logger = new Logger(cpu);
			logger.DefaultInitialization();
			return logger;
		}

		/// <summary>
		/// Chooses the handler class by comparing T with the two handler interfaces. Any other T
		/// yields null, which AddHandler ignores.
		/// </summary>
		private ILogHandler CreateHandler<T>(IUnspecificCpu cpu)
		{
			ILogHandler result = null;
			if (typeof(T) == typeof(ITiaChangelogHandler))
			{
				result = new TiaChangelogHandler(cpu, FailsafeObjectFactory, LogCreator, LogListProvider, FailsafeLogService, FailsafeReleaseManagementService, SafetyGlobalSettings);
			}
			if (typeof(T) == typeof(ISecurityLogHandler))
			{
				result = new SecurityLogHandler(cpu, AuditLogWriter, FailsafeObjectFactory);
			}
			return result;
		}
	}
}
