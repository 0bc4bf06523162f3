/*
 * Bundles the services a block consistency service draws on into one internal contract, each
 * exposed as a get-only property. An implementer supplies every instance, and a consumer can read
 * them but not swap them out through this interface. The members cover compile notification, block
 * tables and signatures, consistency checks, classification and its cache, release management,
 * access control, engineering access, the F-engine, fault-insertion tests, logging, change
 * listeners, the failsafe library, block management, the system folder service and command
 * processing. No call order is imposed here.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.CompileNotification;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Classifier;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Automation.Openness.Mapper.AccessControl.Internal;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Dependencies needed by BlockConsistencyService
    /// </summary>
    internal interface IBlockConsistencyServiceDependencies
    {
        ICompileNotificationTrigger CompileNotificationTrigger { get; }
        IFailsafeBlockTableFactory FailsafeBlockTableFactory { get; }
        IFailsafeData FailsafeData { get; }
        IFailsafeSignatureFactory FailsafeSignatureFactory { get; }
        IConsistencyCheckService ConsistencyCheck { get; }
        IClassifier Classifier { get; }
        IFailsafeReleaseManagementService FailsafeReleaseManagementService { get; }
        IClassicCompileFactory ClassicCompileFactory { get; }
        IFailsafeAccessControl AccessControl { get; }
        IEngineeringAccess EngineeringAccess { get; }
        IFailsafeDevSetting FailsafeDevSetting { get; }
        /// <summary>
        /// The type is written with its full namespace, so it stays bound to that namespace even if
        /// another imported namespace declares an interface of the same name.
        /// </summary>
        Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory ObjectFactory { get; }
        IFEngine FEngine { get; }
        IFailsafeFaultInsertionTest FailsafeFaultInsertionTest { get; }
        /// <summary>
        /// The full namespace pins this member's type in the same way, whatever the using
        /// directives above bring into scope.
        /// </summary>
        Siemens.Welrator.Safety.Interface.KnowHow.IFailsafeKnowHowFactory FailsafeKnowHowFactory { get; }

        IFailsafeLogService FailsafeLogService { get; }
        IChangeListenerBlFactory ChangeListenerBlFactory { get; }
        IFailsafeLibraryService FailsafeLibraryService { get; }
        IFailsafeBlockManager FailsafeBlockManager { get; }
        IIECPLSystemfolderService IecplSystemfolderService { get; }
        ICommandProcessor CommandProcessor { get; }

        IFailsafeClassifierCache FailsafeClassifierCache { get; }

        IFailsafeAccessControlProviderService FailsafeAccessControlProviderService { get; }   
    }
}
