/*
 * Plain enumeration of DTI types; it has no Flags attribute, so its values are distinct codes
 * rather than combinable bits.
 */
namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    #region DTIType
    public enum RSEDtiType
    {
        /// <summary>
        /// Default takes 0 implicitly, and Device to IntelligentChannel follow IOSystem as 2 to 6;
        /// no member has a value from 7 to 10.
        /// </summary>
        Default,
        IOSystem = 1,
        Device,
        Rack,
        Module,
        SubModule,
        IntelligentChannel,
        IoDeviceAgent = 11,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        Dt = 12,
        HwyIsoMax = 13,
        Internal = 14,
        Slave = 15,
        SpecialComponent = 16,
        eCommutationECPlatform = 17,
        eInvalid = 18,
        eMasterCouplingDevice = 19,
        ePluggableECPlatform = 20,
        ePluggableHardwareComponent = 21,
        ePluggableHardwareComponentAbstraction = 22,
        eSubModule = 23,
        eWaysideCoupler = 24,
    }
    #endregion
}
