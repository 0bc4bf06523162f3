/*
 * Builds the business-logic objects for failsafe debug writes: a write-access proxy for a CPU, a
 * job resetter and a classic simple-operand helper, each wired with services resolved from the
 * container. CreateWriteAccess picks the plus or the classic proxy from the offline CPU. The
 * factory passes itself into each proxy, which is how the base class later obtains an
 * FDebugJobResetter in ResetFailsafeJobs.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Core.FailsafeKnowHow;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.PK;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Core.DebugWriteAccess
{
    internal class FailsafeDebugWriteAccessBlFactory : AbstractFactory, IFailsafeDebugWriteAccessBlFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeDebugWriteAccessBlFactory"/> class.
        /// </summary>
        public FailsafeDebugWriteAccessBlFactory(Siemens.Welrator.Safety.Interface.ServiceContainer.IServiceContainer serviceContainer) : base(serviceContainer)
        { }

        /// <inheritdoc cref="AbstractDlc"/>
        protected override void RegisterServices()
        {
            // The entries registered here are the interfaces that the Resolve calls below look up;
            // the debug service is keyed by a literal name instead of a Dlcs constant.
            Register<ISafetyModeServiceFactory>(Dlcs.SafetyModeServiceFactory);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IBlockService>(Dlcs.BlockService);
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IIdentDepository>(Dlcs.IdentDepository);
            Register<IDebugService>("PlcLanguages.BlockLogic.DebugService");
            Register<IOnlineCommandInvoke>(Dlcs.OnlineCommandInvoke);
        }

        /// <inheritdoc cref="IFailsafeDebugWriteAccessBlFactory"/>
        public IFDebugSimpleOperand CreateFDebugClassicSimpleOperand(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess operand, ICoreObject offlineTarget)
        {
            return new FDebugClassicSimpleOperand(operand, offlineTarget, Resolve<IIdentDepository>(offlineTarget), Resolve<IOnlineCommandInvoke>(), Resolve<IFailsafeKnowHowFactory>(), this, Resolve<IFailsafeObjectFactory>(), Resolve<IBlockService>());
        }

        /// <inheritdoc cref="IFailsafeDebugWriteAccessBlFactory"/>
        public IFDebugJobResetter CreateFDebugJobResetter(ICoreObject onlineTarget, ICoreObject offlineTarget)
        {
            // The debug service is handed over as a delegate, so the resetter resolves it for
            // whatever object it passes in; the ident depository is resolved for the offline
            // target.
            return new FDebugJobResetter(Resolve<IBlockService>(), Resolve<IIdentDepository>(offlineTarget), Resolve<IFOnlineDlc>(), o => Resolve<IDebugService>(o), Resolve<IFailsafeKnowHowFactory>(), onlineTarget);
        }

        /// <inheritdoc cref="IFailsafeDebugWriteAccessBlFactory"/>
        public IFailsafeDebugWriteAccessProxy CreateWriteAccess(ICoreObject offlineCpu)
        {
            //assume that if it is not a classic PLC it has to be a plus plc
            if (IecplUtilities.IsPlusPLC(offlineCpu))
            {
                // The block service goes in as a delegate because the plus proxy calls it with the
                // offline target to find the cover driver instance block.
                return new FailsafeDebugPlusWriteAccess(Resolve<ISafetyModeServiceFactory>(offlineCpu), Resolve<IFOnlineDlc>(), Resolve<IFailsafeKnowHowFactory>(), this, Resolve<IIdentDepository>(), o => Resolve<IBlockService>(o));
            }
            // Every CPU that IsPlusPLC does not report as plus gets the classic proxy, which takes
            // the block service directly.
            return new FailsafeDebugClassicWriteAccess(Resolve<ISafetyModeServiceFactory>(offlineCpu), Resolve<IFOnlineDlc>(), Resolve<IFailsafeKnowHowFactory>(), this, Resolve<IBlockService>());
        }
    }
}
