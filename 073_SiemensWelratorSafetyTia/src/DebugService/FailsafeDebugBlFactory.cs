/*
 * Builds the objects of the failsafe debug layer for a CPU: debug services, write access, operand
 * checkers, addresses and caches. RegisterServices binds the interfaces the factory needs to their
 * DLC identifiers, and each Create method resolves its collaborators when it is called instead of
 * keeping them in fields. A CPU that may be an online object is mapped to its offline counterpart
 * before it is classified or given a PLC write access. The CPU as passed in still goes to the
 * proxy and to the debug service. CreateFailsafeDebugServiceFor returns a proxy whose real service
 * is built lazily by CreateDebugService, which picks an online or offline implementation.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
    class FailsafeDebugBlFactory : AbstractFactory, IFailsafeDebugBlFactory
    {
        public FailsafeDebugBlFactory(Interface.ServiceContainer.IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }
        #region AbstractFactory
        /// <summary>
        /// Each registration ties an interface to the DLC that Resolve uses to supply it, so the
        /// Create methods below depend on these entries being present.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeDebugWriteAccessFactory>(Dlcs.FailsafeDebugWriteAccessFactory);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IOnlineEventProvider>(Dlcs.OnlineEventProvider);
            Register<IFeedbackService>(Dlcs.FeedbackService);
            Register<IBlockService>(Dlcs.BlockService);
            Register<IBlToViewIntermediary>(Dlcs.BlToViewIntermediary);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<ILegitimationService>(Dlcs.LegitimationService);
            Register<ICoreContext>(Dlcs.CoreContext);
        }
        #endregion

        /// <summary>
        /// Fetched from the core context on every access, not cached. The as cast gives null if the
        /// returned object is not an INotificationService, and that null is passed on to the proxy
        /// unchecked.
        /// </summary>
        private INotificationService NotificationService
        {
            get
            {
                return Resolve<ICoreContext>().GetService(typeof(INotificationService)) as INotificationService;
            }
        }

        /// <summary>
        /// Every call creates a new instance over the resolved feedback service. CreateDebugService
        /// and the card-reader write access each get their own instance.
        /// </summary>
        public IFDebugUtilities CreateFDebugUtilities()
        {
            return new FDebugUtilities(Resolve<IFeedbackService>());
        }

        /// <summary>
        /// Targets in a memory card, card reader or life list scope get a card-reader and life list
        /// write access built on debug utilities. All other targets get a PLC write access that is
        /// created for the offline counterpart of the CPU.
        /// </summary>
        public IFailsafeDebugWriteAccessProxy CreateWriteAccess(ICoreObject cpu)
        {
            if (IsWriteAccessNeeded(cpu))
            {
                return new FOnlinePlcWriteAccess(Resolve<IFailsafeDebugWriteAccessFactory>().CreateWriteAccess(UnresolvOfflineTargetFromPotentialOnlineTarget(cpu)));
            }
            return new FCardreaderAndLifelistWriteAccess(CreateFDebugUtilities());
        }

        private ICoreObject UnresolvOfflineTargetFromPotentialOnlineTarget(ICoreObject potentialOnlineCpu)
        {
            var fOnlineDlc = Resolve<IFOnlineDlc>();
            // An online CPU is replaced by its offline object, and an offline CPU is returned
            // unchanged.
            var cpu = potentialOnlineCpu.IsOnlineObject() ? fOnlineDlc.GetOfflineObject(potentialOnlineCpu) : potentialOnlineCpu;
            return cpu;
        }

        /// <summary>
        /// Classification uses the offline counterpart, but the proxy is built for the CPU as
        /// given, so an online CPU keeps its online identity. If the classifier reports anything
        /// other than Success, null is returned and callers must handle it.
        /// </summary>
        public IDebugFailsafeService CreateFailsafeDebugServiceFor(ICoreObject cpu)
        {
            var classifier = Resolve<IClassifier>();
            var cpuInDomain = UnresolvOfflineTargetFromPotentialOnlineTarget(cpu);
            if (classifier.IsInDomain(cpuInDomain) == ClassifierResult.Success)
            {
                return CreateDebugServiceProxy(cpu);
            }           
            return null;
        }

        private IDebugFailsafeService CreateDebugServiceProxy(ICoreObject cpu)
        {
            var knowHowFactory = Resolve<IFailsafeKnowHowFactory>();
            var notificationService = NotificationService;
            var fDebugBlFactory = Resolve<IFailsafeObjectFactory>();

            // The Lazy is created with isThreadSafe false, so the real service is built on its
            // first use through the proxy, and concurrent first access is not synchronized.
            return new FailsafeDebugServiceProxy(cpu,
                                knowHowFactory.DebugKnowHow,
                                new Lazy<IDebugFailsafeService>(() => CreateDebugService(cpu), false),
                                notificationService,
                                fDebugBlFactory);
        }

        public IFailsafeAddress CreateFailsafeAddress(OperandRange range, int byteAddr, int bitAddr)
        {
            return new FailsafeAddress(range, byteAddr, bitAddr, null);
        }

        public IFailsafeOperandChecker CreateFOperandChecker(ICoreObject cpu)
        {
            // Plus PLCs get a checker that also uses debug utilities, the online DLC and the CPU
            // itself. Other CPUs get a classic checker that takes only the debug know-how and the
            // block service.
            if (cpu.IsPlusPLC())
            {
                return new PlusOperandChecker(Resolve<IFailsafeKnowHowFactory>().DebugKnowHow, CreateFDebugUtilities(), Resolve<IFOnlineDlc>(), Resolve<IBlockService>(), cpu);
            }
            else
            {
                return new ClassicOperandChecker(Resolve<IFailsafeKnowHowFactory>().DebugKnowHow, Resolve<IBlockService>());
            }
        }

        public IFailsafeDebugCache CreateFailsafeDebugCache(ICoreObject cpu)
        {
            // This factory is passed on so the cache can create failsafe addresses. The delegate
            // lets the cache resolve the online event provider for whatever controller object it
            // subscribes to.
            return new FailsafeDebugCache(Resolve<IFOnlineDlc>(),
                                          Resolve<IFailsafeKnowHowFactory>(), this, Resolve<IClassifier>(), cpu,
                                          co => Resolve<IOnlineEventProvider>(co));
        }

        private IDebugFailsafeService CreateDebugService(ICoreObject cpu)
        {
            IFOnlineDlc fOnlineDlc = Resolve<IFOnlineDlc>();
            var classifier = Resolve<IClassifier>();
            var fDebugBlFactory = Resolve<IFailsafeObjectFactory>();
            var knowHowFactory = Resolve<IFailsafeKnowHowFactory>();
            var legitimationService = Resolve<ILegitimationService>();
            var blToViewIntermediary = Resolve<IBlToViewIntermediary>();
            var fDebugUtilities = CreateFDebugUtilities();
            // Whether the CPU counts as online is decided by its own failsafe online service. The
            // offline service does without the online DLC, legitimation and view intermediary.
            // Both variants get their write access from CreateWriteAccess for the same CPU.
            if (!fOnlineDlc.GetOrCreateFailsafeOnlineService(cpu).IsOnlineObject(cpu))
            {
                return new FailsafeOfflineDebugService(cpu,
                                                    fDebugBlFactory,
                                                    classifier,
                                                    this,
                                                    knowHowFactory,
                                                    fDebugUtilities,
                                                    CreateWriteAccess(cpu));
            }
            return new FailsafeOnlineDebugService(cpu,
                                                  fDebugBlFactory, 
                                                  classifier, 
                                                  this,
                                                  fOnlineDlc,
                                                  knowHowFactory,
                                                  fDebugUtilities,
                                                  legitimationService,
                                                  blToViewIntermediary,
                                                  CreateWriteAccess(cpu));
        }

        private bool IsWriteAccessNeeded(ICoreObject target)
        {
            // A PLC write access is needed only when the target lies outside every card and life
            // list scope checked below.
            return !IsInAnyLifelistOrCardScope(target);
        }

        private bool IsInAnyLifelistOrCardScope(ICoreObject target)
        {
            return
                IecplUtilities.IsScopeMemoryCard(target) ||
                IecplUtilities.IsScopeMemoryCardFile(target) ||
                IecplUtilities.IsScopeMicroMemoryCard(target) ||
                IecplUtilities.IsScopeSDCard(target) ||
                IecplUtilities.IsScopeCardReader(target) ||
                IecplUtilities.IsScopeLifeList(target);
        }
    }
}
