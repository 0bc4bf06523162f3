/*
 * Parses a dot-separated subtype string, such as BusSystem.ASi.PPM, into indexed parts and answers
 * classification questions by comparing single parts or the whole string with fixed names. The Get
 * factories build an instance from a config object attribute, a core object or a raw string; every
 * boolean property then reads parts through GetPart, which gives an empty string for any missing
 * index. The static Is* helpers combine a factory with a part-0 test so callers can classify an
 * object in one call. Equality, hashing and ToString all work on the stored full string.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces;
using System;

namespace Siemens.Welrator.RSE.Logic.Services;

/// <summary>The subtype is managed as a string whose parts are separated by periods. <br />
/// The parts are used for both the identification and the elaboration of several features. The subtypes are specific<br />
/// to each hardware configuration object type, for example for the G_DEVICE type the subtype is structured as follows:<br />
/// BusSystem.ASi.PPM.FM.PN/IE.WinAC1500.SW.IWLAN <br />
/// Due to performance reasons this class assumes that different G_DEVICE types have different subtype <br />
/// structures. Properties dealing as examples with group, submodule, iosystem, etc. require such a structure. <br />
/// Enquiries added for special requirements only. <br />
/// More general topics are covered by getting the subtype information directly from the classes via the <br />
/// method: 'Get (HW_OBJ, SubtypeIndex)' or by using this class itself.<br />
/// <br />
/// Subtype managed as a string whose parts are delimited by "."<br />
/// The type string is used for building types and to asket several properties of the object.<br />
/// The string parts are specific for each HW object type, for example for the G_DEVICE the string is build like this:<br />
/// BusSystem.ASi.PPM.FM.PN/IE.WinAC1500.SW.IWLAN <br />
/// To increase the performance it is assumed that different objects have different string build procedures.<br />
/// For example methods dealing with groups, Submodules, ioSystem etc. need such a build procedure.<br />
/// These ways of enquiries should be added only if there are special requirements. <br />
/// If more general topics should be covered the property type info should get by the classes of the data<br />
/// GetSubtype(HW_OBJ, SubtypeIndex) or build by yours.</summary>
internal class Subtype : ISubtype
{
    /// <summary>Subtype string is build of several subtype parts. These parts are seperated by dots '.'.<br />
    /// The parts are stored in one array: m_Parts.</summary>
    private string[] m_Parts;

    /// <summary>
    /// Stays "" when the constructor receives null, so TypeIsValid, SubType and ToString never see
    /// a null string.
    /// </summary>
    private string m_SubType = "";

    /// <summary>
    /// Splits on every dot, keeping empty parts: "S71500.CPU" gives ["S71500", "CPU"], "A..B" gives
    /// three parts with an empty middle one, and "" gives one empty part.
    /// </summary>
    public Subtype(string strSubtype)
    {
        if (strSubtype != null)
        {
            m_SubType = strSubtype;
            m_Parts = strSubtype.Split('.');
        }
    }

    /// <summary>
    /// Returns null only for a null object; otherwise it always returns an instance built from the
    /// "Subtype" attribute, requested with "" as its default.
    /// </summary>
    public static Subtype Get(IConfigObject configObject)
    {
        if (configObject == null)
        {
            return null;
        }

        AttributeAccessCode accessCode = new AttributeAccessCode();
        string subtype = configObject.AttributeAccess.GetAnyAttribute<string>("Subtype", accessCode, "");
        // Both branches wrap the same returned string, so the access code does not change the
        // outcome.
        if (accessCode.IsOkay)
        {
            return new Subtype(subtype);
        }

        return new Subtype(subtype);
    }

    /// <summary>
    /// Unlike the IConfigObject overload, a null argument throws instead of returning null, and a
    /// null Subtype string becomes an empty one, so the result is never null.
    /// </summary>
    public static Subtype Get(IRSECoreObject coreObject)
    {
        if (coreObject == null)
        {
            throw new ArgumentNullException("coreObject");
        }

        string subtype = coreObject.Subtype;
        Subtype result = null;
        if (subtype != null)
        {
            result = new Subtype(subtype);
        }
        else
        {
            result = new Subtype(string.Empty);
        }

        return result;
    }

    /// <summary>
    /// Passes null through as null so callers can tell a missing string from an empty one, which
    /// yields a valid instance with one empty part.
    /// </summary>
    public static Subtype Get(string subTypeString)
    {
        if (subTypeString != null)
        {
            return new Subtype(subTypeString);
        }

        return null;
    }

    /// <summary>
    /// Bounds-checks against the split array and returns "" for negative, too large or unparsed
    /// indices. For "S71500.CPU", GetPart(1) is "CPU" and GetPart(2) is "", so properties that
    /// compare a missing part with a non-empty name are simply false.
    /// </summary>
    public string GetPart(int n)
    {
        if (m_Parts != null && n >= 0 && m_Parts.Length != 0 && m_Parts.Length > n)
        {
            return m_Parts[n];
        }

        return "";
    }

    /// <summary>
    /// Returns false for a null item and otherwise hands the item's ConfigObject to the other
    /// overload.
    /// </summary>
    public static bool IsSystem(IConfigObject deviceItem, string systemType)
    {
        if (deviceItem == null)
        {
            return false;
        }

        return IsSystem(deviceItem.ConfigObject, systemType);
    }

    /// <summary>
    /// Get throws on a null core object, so the null check here never fires for that overload. The
    /// test is an exact, case-sensitive match on the first part only: "S71500.CPU" matches
    /// "S71500", but "S71500G2.CPU" does not.
    /// </summary>
    public static bool IsSystem(IRSECoreObject coreObject, string systemType)
    {
        Subtype subtype = Get(coreObject);
        if (!(subtype != null))
        {
            return false;
        }

        return subtype.GetPart(0) == systemType;
    }

    /// <summary>
    /// A string without dots still counts as valid, since splitting it gives one part; only an
    /// empty or null source fails.
    /// </summary>
    public bool TypeIsValid => !string.IsNullOrEmpty(m_SubType) && m_Parts != null && m_Parts.Length != 0;

    /// <summary>
    /// Checks the whole stored string against baseType through
    /// DnnModule.StartsWithInvariantCulture, rather than checking single parts. StationManager,
    /// PcCpProfibus and PcCpEthernet rely on this with dotted multi-part prefixes such as
    /// "PC.CP.PB".
    /// </summary>
    public bool TypeIsDerived(string baseType)
    {
        return DnnModule.StartsWithInvariantCulture(m_SubType, baseType);
    }

    /// <summary>
    /// A null item makes Get return null, so the result is false rather than an exception.
    /// </summary>
    public static bool TypeIsDerived(IConfigObject deviceItem, string baseType)
    {
        Subtype subtype = Get(deviceItem);
        if (subtype != null)
        {
            return subtype.TypeIsDerived(baseType);
        }

        return false;
    }

    /// <summary>
    /// Gives 0 only when the constructor got null; an empty string still splits into one part.
    /// </summary>
    public int NumberOfParts
    {
        get
        {
            if (m_Parts != null)
            {
                return m_Parts.Length;
            }

            return 0;
        }
    }

    public string SubType => m_SubType;

    public bool BusSystem => GetPart(0) == "BusSystem";

    public static bool IsBusSystem(IConfigObject configObject)
    {
        return IsSystem(configObject, "BusSystem");
    }

    public bool ET200B => GetPart(0) == "ET200B";

    public static bool IsET200B(IConfigObject configObject)
    {
        return IsSystem(configObject, "ET200B");
    }

    public bool ET200iSP => GetPart(0) == "ET200iSP";

    public static bool IsET200iSP(IConfigObject configObject)
    {
        return IsSystem(configObject, "ET200iSP");
    }

    public bool ET200Pro => GetPart(0) == "ET200Pro";

    public static bool IsET200Pro(IConfigObject configObject)
    {
        return IsSystem(configObject, "ET200Pro");
    }

    public bool ET200S => GetPart(0) == "ET200S";

    public static bool IsET200S(IConfigObject configObject)
    {
        return IsSystem(configObject, "ET200S");
    }

    public bool ET200SP => GetPart(0) == "ET200SP";

    public static bool IsET200SP(IConfigObject configObject)
    {
        return IsSystem(configObject, "ET200SP");
    }

    public bool ET200X => GetPart(0) == "ET200X";

    public static bool IsET200X(IConfigObject configObject)
    {
        return IsSystem(configObject, "ET200X");
    }

    public bool ET200AL => GetPart(0) == "ET200AL";

    /// <summary>
    /// Tests the second part, unlike the neighbouring families, which test the first.
    /// </summary>
    public bool ETCon => GetPart(1) == "ETCon";

    public bool ET200L_SC => GetPart(0) == "ET200L-SC";

    public static bool IsET200L_SC(IConfigObject configObject)
    {
        return IsSystem(configObject, "ET200L-SC");
    }

    public bool GSD => GetPart(0) == "GSD";

    public bool GSDML => GetPart(0) == "GSDML";

    public static bool IsGSDML(IConfigObject configObject)
    {
        return IsSystem(configObject, "GSDML");
    }

    public bool HMI => GetPart(0) == "HMI";

    public static bool IsSystemHMI(IConfigObject deviceItem)
    {
        return IsSystem(deviceItem, "HMI");
    }

    public bool LINK => GetPart(0) == "Link";

    public bool IsLink(IConfigObject configObject)
    {
        return IsSystem(configObject, "Link");
    }

    public static bool IsUploadProxy(IConfigObject configObject)
    {
        return IsSystem(configObject, "UploadProxy");
    }

    public bool UploadProxy => GetPart(0) == "UploadProxy";

    public bool WLAN => GetPart(0) == "WLAN";

    public static bool IsWLAN(IConfigObject configObject)
    {
        return IsSystem(configObject, "WLAN");
    }

    public bool Foreign => GetPart(0) == "Foreign";

    public static bool IsForeign(IConfigObject configObject)
    {
        return IsSystem(configObject, "Foreign");
    }

    public bool PC => GetPart(0) == "PC";

    public static bool IsSystemPC(IConfigObject deviceItem)
    {
        return IsSystem(deviceItem, "PC");
    }

    /// <summary>
    /// Accepts the coupler marker either as the family in part 0 or at part 3, so both "PnPn..."
    /// and "X.Y.Z.PnPn" qualify.
    /// </summary>
    public bool PnPnCoupler => GetPart(0) == "PnPn" || GetPart(3) == "PnPn";

    public static bool IsPnPnCoupler(IConfigObject configObject)
    {
        // The null-conditional falls back to false when Get returns null for a null object.
        return Get(configObject)?.PnPnCoupler ?? false;
    }

    public bool SystemASi => GetPart(0) == "ASi";

    public static bool IsSystemASi(IConfigObject configObject)
    {
        return IsSystem(configObject, "ASi");
    }

    public bool SignalBoard => GetPart(2) == "SignalBoard";

    public bool System1200 => GetPart(0) == "S71200";

    public static bool IsSystem1200(IConfigObject deviceItem)
    {
        return IsSystem(deviceItem, "S71200");
    }

    public bool System1200G2 => GetPart(0) == "S71200G2";

    public static bool IsSystem1200G2(IConfigObject deviceItem)
    {
        return IsSystem(deviceItem, "S71200G2");
    }

    public bool System1500 => GetPart(0) == "S71500";

    public static bool IsSystem1500(IConfigObject deviceItem)
    {
        return IsSystem(deviceItem, "S71500");
    }

    public bool SystemET200SP => GetPart(0) == "ET200SP";

    public static bool IsSystemET200SP(IConfigObject deviceItem)
    {
        return IsSystem(deviceItem, "ET200SP");
    }

    public bool System300 => GetPart(0) == "S7300";

    public static bool IsSystem300(IConfigObject deviceItem)
    {
        return IsSystem(deviceItem, "S7300");
    }

    public bool System400 => GetPart(0) == "S7400";

    public static bool IsSystem400(IConfigObject deviceItem)
    {
        return IsSystem(deviceItem, "S7400");
    }

    public bool Internal => GetPart(0) == "Internal";

    public static bool IsInternal(IConfigObject deviceItem)
    {
        return IsSystem(deviceItem, "Internal");
    }

    public bool WatchtablesFolder => GetPart(0) == "WatchtablesFolder";

    public bool CM => GetPart(1) == "CM";

    public bool CP => GetPart(1) == "CP";

    /// <summary>
    /// Needs part 0 to be "Link" as well, so "Link.DpPa" is true while "S7300.DpPa" is not.
    /// </summary>
    public bool DpPaLink => LINK && GetPart(1) == "DpPa";

    public bool IM => GetPart(1) == "IM";

    public bool IOController => GetPart(1) == "IOController";

    public bool IODevice => GetPart(1) == "IODevice";

    public bool IOSystem => GetPart(1) == "IOSystem";

    public bool SB => GetPart(1) == "SB";

    public bool SM => GetPart(1) == "SM";

    /// <summary>
    /// This is the only part comparison that ignores case, so "S7300.device" also counts as a
    /// device.
    /// </summary>
    public bool Device => string.Compare(GetPart(1), "Device", StringComparison.InvariantCultureIgnoreCase) == 0;

    public bool Virtual => GetPart(1) == "Virtual";

    /// <summary>
    /// Uses a prefix on the full string, so any deeper subtype under PC.StationManager also
    /// qualifies.
    /// </summary>
    public bool StationManager => TypeIsDerived("PC.StationManager");

    public static bool IsStationManager(IConfigObject deviceItem)
    {
        return TypeIsDerived(deviceItem, "PC.StationManager");
    }

    public bool IePbLink => LINK && GetPart(1) == "IePb";

    /// <summary>
    /// Does not require part 0 to be "ASi"; only part 2 is checked, and the four Interface variants
    /// below add a part-3 test on top of it.
    /// </summary>
    public bool SystemASiInterface => GetPart(2) == "Interface";

    public bool SystemASiInterfaceSlave => SystemASiInterface && GetPart(3) == "Slave";

    public bool SystemASiInterfaceMaster => SystemASiInterface && GetPart(3) == "Master";

    public bool SystemASiInterfaceRepresentant => SystemASiInterface && GetPart(3) == "Representant";

    public bool SystemASiInterfaceRepresented => SystemASiInterface && GetPart(3) == "Represented";

    /// <summary>
    /// These ASi properties gate on part 0 being "ASi" and then inspect part 1 or part 2; the
    /// Digital, Analog, Transparent and Diagnostic checks do not also require part 1 to be "Slave".
    /// </summary>
    public bool SystemASiMultiSlave => SystemASi && GetPart(1) == "MultiSlave";

    public bool SystemASiSlave => SystemASi && GetPart(1) == "Slave";

    public bool SystemASiSlaveDigital => SystemASi && GetPart(2) == "Digital";

    public bool SystemASiSlaveAnalog => SystemASi && GetPart(2) == "Analog";

    public bool SystemASiSlaveTransparent => SystemASi && GetPart(2) == "Transparent";

    public bool SystemASiSlaveDiagnostic => SystemASi && GetPart(2) == "Diagnostic";

    /// <summary>
    /// Looks at positions 2 and 3 rather than the family part, for example "X.Y.ASi.Master".
    /// </summary>
    public bool SystemASiMaster => GetPart(2) == "ASi" && GetPart(3) == "Master";

    public bool DpASiMaster => LINK && GetPart(1) == "DpAsi";

    public bool ISlave => GetPart(0) == "ISlave";

    public bool PcCpProfibus => TypeIsDerived("PC.CP.PB");

    public bool PcCpEthernet => TypeIsDerived("PC.CP.IE");

    /// <summary>
    /// Accepts the marker at either part 1 or part 2, which allows for subtypes that nest one level
    /// deeper; SyncDomain follows the same rule.
    /// </summary>
    public bool Mastersystem => GetPart(1) == "Mastersystem" || GetPart(2) == "Mastersystem";

    public bool SyncDomain => GetPart(1) == "SyncDomain" || GetPart(2) == "SyncDomain";

    public bool S5 => GetPart(1) == "S5";

    public bool PG_PC => GetPart(1) == "PG_PC";

    public bool Other => GetPart(1) == "Other";

    public bool PM => GetPart(1) == "PM";

    public bool Integrated => GetPart(1) == "Integrated";

    public bool Motorstarter => GetPart(1) == "Motorstarter";

    public bool EM => GetPart(1) == "EM";

    public bool CPU => GetPart(1) == "CPU";

    public bool Rack => GetPart(1) == "Rack";

    public bool Slave => GetPart(1) == "Slave";

    public bool Module => GetPart(1) == "Module";

    public bool Interface => GetPart(1) == "Interface";

    public bool BusSystemASi => BusSystem && GetPart(1) == "ASi";

    public bool FM => GetPart(1) == "FM";

    public bool Ethernet => GetPart(2) == "IE";

    public bool HSync => GetPart(2) == "HSync";

    /// <summary>
    /// "IMSendReceive" satisfies both IMSend and IMReceive, so a combined module answers true to
    /// each.
    /// </summary>
    public bool IMSend => GetPart(2) == "IMSend" || GetPart(2) == "IMSendReceive";

    public bool IMReceive => GetPart(2) == "IMReceive" || GetPart(2) == "IMSendReceive";

    public bool Profibus => GetPart(2) == "PB";

    public bool Profinet => GetPart(2) == "PN";

    public bool S7mEC => GetPart(2) == "S7mEC";

    public bool Wan => GetPart(2) == "Wan";

    public bool WinLC => GetPart(2) == "WinLC";

    public bool WinAC1500 => GetPart(2) == "WinAC1500";

    /// <summary>
    /// Resolves the item through its ConfigObject like IsSystem does, but then tests part 2 rather
    /// than the family in part 0.
    /// </summary>
    public static bool IsWinAC1500(IConfigObject deviceItem)
    {
        if (deviceItem == null)
        {
            return false;
        }

        Subtype subtype = Get(deviceItem.ConfigObject);
        if (!(subtype != null))
        {
            return false;
        }

        return subtype.WinAC1500;
    }

    /// <summary>
    /// Compares the same part and value as SystemASi, so the two always agree.
    /// </summary>
    public bool ASi => GetPart(0) == "ASi";

    public bool xB3 => GetPart(2) == "xB3";

    public bool xB4 => GetPart(2) == "xB4";

    public bool xB1 => GetPart(2) == "xB1";

    public bool xB2 => GetPart(2) == "xB2";

    public bool xB5 => GetPart(2) == "xB5";

    public bool xB6 => GetPart(2) == "xB6";

    public bool RS => GetPart(2) == "RS";

    public bool DS => GetPart(2) == "DS";

    public bool DSS => GetPart(2) == "DSS";

    public bool F_DS => GetPart(2) == "F-DS";

    public bool F_RS => GetPart(2) == "F-RS";

    public bool F_CM => GetPart(2) == "F-CM";

    public bool PM_D => GetPart(2) == "PM-D";

    public bool PM_X => GetPart(2) == "PM-X";

    public bool PM_E => GetPart(2) == "PM-E";

    public bool PM_DF => GetPart(2) == "PM-DF";

    public bool PM_DFx => GetPart(2) == "PM-DFx";

    public bool PM_DF1 => GetPart(2) == "PM-DF1";

    public bool PM_DF2 => GetPart(2) == "PM-DF2";

    public bool PM_DF3 => GetPart(2) == "PM-DF3";

    public bool PM_DF4 => GetPart(2) == "PM-DF4";

    public bool PM_DF5 => GetPart(2) == "PM-DF5";

    /// <summary>
    /// True for either "Submodule" or "PnSubmodule" in part 2; any other value, including a missing
    /// part, gives false.
    /// </summary>
    public bool Submodule
    {
        get
        {
            string part = GetPart(2);
            if (!(part == "Submodule"))
            {
                return part == "PnSubmodule";
            }

            return true;
        }
    }

    public bool Unspecific => GetPart(2) == "Unspecific";

    public bool FrequencyConverter => GetPart(2) == "FrequencyConverter";

    public bool FrequencyConverterSafety => GetPart(2) == "FrequencyConverterSafety";

    public bool IWLAN => GetPart(3) == "IWlan";

    /// <summary>
    /// Two nulls are equal and a single null is unequal. The cheap part-count comparison rejects
    /// most mismatches before the full strings are compared through
    /// DnnModule.EqualWithInvariantCulture.
    /// </summary>
    public static bool operator ==(Subtype a, Subtype b)
    {
        if (a is null)
        {
            if (b is not null)
            {
                return false;
            }

            return true;
        }

        if (b is null)
        {
            return false;
        }

        if (a.NumberOfParts != b.NumberOfParts)
        {
            return false;
        }

        return DnnModule.EqualWithInvariantCulture(a.SubType, b.SubType);
    }

    public static bool operator !=(Subtype a, Subtype b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Any object that is not a Subtype becomes null here, so comparing with a string or another
    /// type yields false.
    /// </summary>
    public override bool Equals(object obj)
    {
        Subtype b = obj as Subtype;
        return this == b;
    }

    public static bool Equals(Subtype a, Subtype b)
    {
        return a == b;
    }

    /// <summary>
    /// Hashes the full string with the invariant-culture comparer rather than the parts, so
    /// instances built from the same string hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return StringComparer.InvariantCulture.GetHashCode(m_SubType);
    }

    /// <summary>
    /// Returns the string as given to the constructor, or "" when it was built from null.
    /// </summary>
    public override string ToString()
    {
        return m_SubType;
    }
}
