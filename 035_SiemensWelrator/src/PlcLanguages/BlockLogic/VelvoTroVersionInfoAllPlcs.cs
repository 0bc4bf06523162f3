using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// PLC version information e.g. version number, PLC subtype "PLC class"
    /// </summary>    
    /// <remarks>
    /// All members are contained in this separate interface since only the implementations for Classic and Plus
    /// contain such data. Since it is only used for VELVOTROInfo and IMDDService we create new interfaces for these
    /// things so we do not have to copy and keep track them in implemende classes (PLCInfo, IMDDService...).
    /// </remarks>
    [PublicUse]
    public interface VelvoTroVersionInfoAllPlcs
    {
        /// <summary>
        /// The PLC scope as to be found in the hw config.
        /// This is the same as the SystemClass if descriptor is replaced by "PLC".
        /// </summary>
        PlcScope PlcScope { get; }

        /// <summary>
        /// Merged representation of PlcScope and SystemClass as used by the maintenance systems
        /// </summary>
        bool IsClassicPLC { get; }

        /// <summary>
        /// The same as PlcScope, except for ET200SP. This is to distinguish the CPU from the IM.
        /// If PlcScope is not set, this returns an empty string.
        /// </summary>
        string PlcScopeAsString { get; }

        /// <summary>
        /// The PLC subtype as to be found in the hw config.
        /// This is the same as the Mlfb except if an ET200SP CPU is found. Then, the CPU of the system is
        /// returned.
        /// </summary>
        string SubType { get; }

        /// <summary>
        /// The PLC subtype as to be found in the hw config. (e.g. ET 200M, IM154-1, 1242-5 DNP3)
        /// </summary>
        string RawSubType { get; }

        /// <summary>
        /// Defines if the configuration is specific or unspecific.
        /// </summary>
        bool IsUnspecific { get; }

        /// <summary>
        /// The current firmware version
        /// </summary>
        string FwVersion { get; }

        /// <summary>
        /// Compares the major and minor version from FwVersion (d.m.bb.bb_no_error_handling_belongs_to_this)
        /// to the given target versions
        /// </summary>
        /// <param name="majorTarget">Major version to check</param>
        /// <param name="minorTarget">Minor version to check</param>
        /// <returns>int 1 if FwVersion is greater, 0 if version is equal and -1 if FwVersion is less</returns>
        int CheckVersion(int majorTarget, int minorTarget = -1);

        /// <summary>
        /// Order number of the PLC
        /// </summary>
        string Mlfb { get; }

        /// <summary>
        /// PLC name specified in configTypeName property of PLC object
        /// </summary>
        string ConfigTypeName { get; }

        /// <summary>
        /// PLC version specified in configTypeVersion property of PLC object
        /// </summary>
        string ConfigTypeVersion { get; }

        /// <summary>
        /// The plc library family associated with this target
        /// </summary>
        PlcFamily PlcLibraryFamily { get; }

        /// <summary>
        /// Some PLCs do not provide ClassicProgramming at all.
        /// </summary>
        bool IsPlcSupported { get; }

        /// <summary>
        /// True if the classic plc does not support FBD/LAD/STL.
        /// </summary>
        bool IsIECPLDisabled { get; }
    }
}
