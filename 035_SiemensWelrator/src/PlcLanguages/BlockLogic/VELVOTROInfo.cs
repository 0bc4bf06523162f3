using System;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides some special features for supporting the programmer e.g. symbolical recalculation
    /// </summary>
    [PublicUse]    
    public interface VELVOTROInfo
    {
        /// <summary>
        /// Central access point for one controller: its identity, capabilities, folders, services
        /// and block lookup.
        /// </summary>
        String Name{get;}

        /// <summary>
        /// Determines if the controller "understands" the block
        /// </summary>
        ICoreObject ControllerTarget { get; }

        /// <summary>
        /// Determines if the controller supports the blocklanguage (IECPL)
        /// </summary>
        bool IsSupported { get; }
        bool IsReadonly { get; }
        bool IsClassicPLC { get; }
        bool IsPlusPLC { get; }

        /// <summary>
        /// The logic scope of the PLC - either an [controller] ECU or alike PLC "platform"
        /// These PLC scopes differ substantially, e.g. because of the number of IOs supported.
        /// Today the importance concerning specific L features is not too high, but the HSU was
        /// confirmed to drive new deployments of the scope concept. This field is exposed
        /// mainly for the HSU application though.
        /// </summary>
        PlcScope PlcScope { get; }

        /// <summary>
        /// Provides plc version parameters for software and hardware version (mlfb, version, system class)
        /// </summary>
        VelvoTroVersionInfo VersionInfo { get; }

        /// <summary>
        /// Describes the PLC module class, i.e. S7-1200, S7-1500, ET200S, ET200_SP,..
        /// </summary>
        String SubType { get; }

        /// <summary>
        /// Returns the compatibility version of the plc
        /// </summary>
        ProjectVersion CompatibilityVersion { get; }

        /// <summary>
        /// Returns the project version of the plc.
        /// </summary>
        ProjectVersion ProjectVersion { get; }

        /// <summary>
        /// Indicates if the current PLC is a SiemensSafetyPlc.
        /// </summary>
        bool IsSafetyPlc { get; }

        /// <summary>
        /// Indicates if the current PLC is a vPLC.
        /// </summary>
        bool IsVPlc { get; }
        HSystem HSystem { get; }
        bool SupportsUnits { get; }
        bool HasUnits { get; }

        /// <summary>
        /// Capability data for this controller; see IMDDService.
        /// </summary>
        IMDDService MDD { get; }
        bool IsOnline { get; }
        bool IsOffline { get; }
        Welrator.Lang.Blocks.DOLExternal.TargetEnvironment Environment { get; }

        CardReaderType GetCardReaderType();

        IFeatureSetProvider FeatureSetProvider
        {
            get;
        }

        /// <summary>
        /// Returns the feature set of the requested type, or its class constraint allows null when
        /// absent.
        /// </summary>
        TFeatureSet GetFeatureSet<TFeatureSet>() where TFeatureSet : class, IFeatureSet;

        /// <summary>
        /// Provides access to the unit manager of the PLC
        /// </summary>
        ISwUnitManager UnitManager { get; }
        VelvoTroLibTargetAccess PlcLibrary { get; }
        IBlockFactory Factory { get; }

        IBlockLookup Lookup { get; }

        ICommonServices Services { get; }

        /// <summary>
        /// Adds the given service to plcinfo, can be removed again via RemoveService. Useful for Job-dependent services.
        /// Only one service of the same type can be added.
        /// Service is an arbitrary (can by of any type T).
        /// </summary>
        void AddService<T>(T service) where T : class;

        /// <summary>
        /// Tries to get the service of type T that is stored in plcInfo. Null is returned if not present.
        /// Service is an arbitrary (can by of any type T).
        /// </summary>
        T TryGetService<T>() where T : class;

        /// <summary>
        /// Removes the given service of type T again from plcInfo. Useful for Job-dependent services. (Example: TIS-Job)
        /// </summary>
        void RemoveService<T>() where T : class;

        /// <summary>
        /// Returns the actions that are prohibited and fills message with the reason.
        /// </summary>
        ProhibitedActions GetSupportState(out IMessageCell message);

        ICoreObject ProgramBlocksFolder { get; }

        /// <summary>
        /// Without belowUnit the folder is looked up at controller level; with it, below that
        /// software unit.
        /// </summary>
        ICoreObject GetFolder(SplFolder folder, ISwUnit belowUnit = null);

        ICoreObject ProgramInfo { get; }
    }
}
