/*
 * Splits an object's "Subtype" attribute once into its dot-separated parts and answers kind
 * questions against those parts. Instances come from the Get overloads: from a text, from a config
 * object (its attribute read with an empty default) or from a core object (through its config
 * object). Properties test either the leading parts in order (StartsWith) or one part at any
 * position (Has), both ignoring case. The static Is... checks build a new instance on each call
 * and answer false when the object or its config object is null.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// The subtype of an object of the hardware configuration: its "Subtype" attribute, a dotted path from the
    /// general to the special (e.g. "BusSystem.IOSystem", "Link.IePb.Interface.PB", "System.ASi.Slave.Digital").
    /// Each property tells whether the path starts with (or holds) the parts it names.
    /// </summary>
    public sealed class Subtype : Siemens.Welrator.HwConfiguration.Basics.Structs.ISubtype
    {
        private const string s_AttributeName = "Subtype";
        /// <summary>
        /// Split once in the constructor, so each property test scans this array instead of the
        /// text.
        /// </summary>
        private readonly string[] m_Parts;

        private Subtype(string subtype)
        {
            // Null becomes an empty text, so SubType and ToString never return null.
            SubType = subtype ?? string.Empty;
            // RemoveEmptyEntries drops empty segments, so "System..300" and ".System.300." both
            // give the parts System and 300. An empty text gives no parts, and every property is
            // then false.
            m_Parts = SubType.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The whole subtype path.</summary>
        public string SubType { get; }

        /// <summary>
        /// Unlike the constructor, this returns null for null rather than an empty subtype, so
        /// callers must check the result.
        /// </summary>
        public static Subtype Get(string subtype) => subtype == null ? null : new Subtype(subtype);

        /// <summary>
        /// The object must be an IConfigObject, because the cast throws otherwise. An empty text is
        /// passed as the attribute's default value.
        /// </summary>
        public static Subtype Get(IConfigBase configObject) =>
            configObject == null ? null : new Subtype(((IConfigObject)configObject).AttributeAccess.GetAnyAttribute(s_AttributeName, new AttributeAccessCode(), string.Empty));

        /// <summary>
        /// A null core object, or one whose GetConfigObject gives null, yields null.
        /// </summary>
        public static Subtype Get(ICoreObject coreObject) => Get(coreObject?.GetConfigObject());

        /// <summary>The part at the index (0: the first), or an empty text.</summary>
        public string GetPart(int index) => index >= 0 && index < m_Parts.Length ? m_Parts[index] : string.Empty;

        public bool System => StartsWith("System");
        /// <summary>
        /// Parts are compared whole, so this is true for "System.300" and "System.300.X" but false
        /// for "System.3000".
        /// </summary>
        public bool System300 => StartsWith("System", "300");
        public bool System1500 => StartsWith("System", "1500");
        public bool System400 => StartsWith("System", "400");
        /// <summary>The station manager of a PC station.</summary>
        public bool StationManager => Has("StationManager");
        /// <summary>
        /// All four leading parts must match, so "System.ASi.Slave.Digital.X" is both
        /// SystemASiSlaveDigital and SystemASiSlave, while "System.ASi.MultiSlave" is neither.
        /// </summary>
        public bool SystemASiSlaveDigital => StartsWith("System", "ASi", "Slave", "Digital");
        public bool SystemASiSlaveAnalog => StartsWith("System", "ASi", "Slave", "Analog");
        public bool SystemASiSlaveTransparent => StartsWith("System", "ASi", "Slave", "Transparent");
        public bool SystemASiIeAsiMaster => StartsWith("System", "ASi", "IeAsiMaster");
        public bool SystemASiInterfaceMaster => StartsWith("System", "ASi", "InterfaceMaster");
        public bool BusSystem => StartsWith("BusSystem");
        /// <summary>
        /// Has matches a part at any position, so "BusSystem.IOSystem" makes both BusSystem and
        /// IOSystem true.
        /// </summary>
        public bool IOSystem => Has("IOSystem");
        public bool IODevice => Has("IODevice");
        /// <summary>
        /// Only a part equal to "IM" matches, so a part "IMSend" alone leaves IM false.
        /// </summary>
        public bool IM => Has("IM");
        public bool Submodule => Has("Submodule");
        public bool PnPnCoupler => Has("PnPnCoupler");
        public bool GSD => StartsWith("GSD");
        /// <summary>
        /// GSD and GSDML differ: "GSDML.X" starts with GSDML but not with the whole part GSD.
        /// </summary>
        public bool GSDML => StartsWith("GSDML");
        public bool IWLAN => Has("IWLAN");
        public bool IePbLink => StartsWith("Link", "IePb");
        public bool DpPaLink => StartsWith("Link", "DpPa");
        public bool HSync => Has("HSync");
        /// <summary>
        /// Both parts must be present, in any position and order, for example "HSync.X.Cpu".
        /// Because case is ignored, Has("Cpu") is the same test as the CPU property.
        /// </summary>
        public bool CpuHSync => Has("Cpu") && Has("HSync");
        public bool CP => StartsWith("CP");
        public bool Profinet => Has("Profinet");
        public bool UploadProxy => Has("UploadProxy");
        /// <summary>A subtype that names no particular device (e.g. the CPU of an IPI proxy that was not recognised).</summary>
        public bool Unspecific => Has("Unspecific");
        public bool Internal => Has("Internal");
        public bool PC => StartsWith("PC");
        public bool ET200SP => StartsWith("ET200SP");
        public bool ET200AL => StartsWith("ET200AL");
        public bool CPU => Has("CPU");
        public bool CpuCommon => Has("CpuCommon");
        public bool Device => Has("Device");
        public bool Rack => Has("Rack");
        public bool Mastersystem => Has("Mastersystem");
        public bool Profibus => Has("Profibus");
        public bool PcCpEthernet => Has("PcCpEthernet");
        public bool S7mEC => Has("S7mEC");
        public bool WinAC1500 => Has("WinAC1500");
        public bool WinLC => Has("WinLC");
        public bool IMSend => Has("IMSend");
        public bool IMReceive => Has("IMReceive");
        public bool SystemASiSlave => StartsWith("System", "ASi", "Slave");
        public bool SystemASiMultiSlave => StartsWith("System", "ASi", "MultiSlave");
        /// <summary>
        /// Also covers the IeAsiMaster and InterfaceMaster subtypes, whose third part is not
        /// "Master".
        /// </summary>
        public bool SystemASiMaster => StartsWith("System", "ASi", "Master") || SystemASiIeAsiMaster || SystemASiInterfaceMaster;
        public bool SystemSinamics => StartsWith("System", "Sinamics");
        public bool SystemAcxSinamics => StartsWith("System", "AcxSinamics");
        /// <summary>
        /// "System" must come first and "PnPnCoupler" may be at any later position, for example
        /// "System.X.PnPnCoupler".
        /// </summary>
        public bool SystemPNPNCoupler => StartsWith("System") && PnPnCoupler;
        public bool DpASiMaster => Has("DpASiMaster");
        /// <summary>
        /// A part at any position, unlike SystemASiIeAsiMaster. With case ignored,
        /// "System.ASi.IeAsiMaster" makes both true.
        /// </summary>
        public bool IeASiMaster => Has("IeASiMaster");
        public bool DSStarter => Has("DSStarter");
        /// <summary>
        /// DSStarter does not match "DSStarter3RW5", because parts are compared whole.
        /// </summary>
        public bool DSStarter3RW5 => Has("DSStarter3RW5");
        public bool M200D => Has("M200D");
        public bool SafetyRelay => Has("SafetyRelay");
        public bool SM => Has("SM");
        public bool FM => Has("FM");
        public bool Motorstarter => Has("Motorstarter");
        public bool SyncDomain => Has("SyncDomain");

        /// <summary>
        /// Each check reads the attribute again. A caller testing several kinds on one object can
        /// call Get once and read the properties instead.
        /// </summary>
        public static bool IsSystemHMI(IConfigBase configObject) => Get(configObject)?.StartsWith("System", "HMI") == true;
        public static bool IsSystemPC(IConfigBase configObject) => Get(configObject)?.StartsWith("System", "PC") == true;
        public static bool IsSystemSinamics(IConfigBase configObject) => Get(configObject)?.StartsWith("System", "Sinamics") == true;
        public static bool IsSystem300(IConfigBase configObject) => Get(configObject)?.System300 == true;
        public static bool IsSystem1500(IConfigBase configObject) => Get(configObject)?.StartsWith("System", "1500") == true;
        public static bool IsPnPnCoupler(IConfigBase configObject) => Get(configObject)?.PnPnCoupler == true;
        public static bool IsUploadProxy(IConfigBase configObject) => Get(configObject)?.UploadProxy == true;
        public static bool IsLink(IConfigBase configObject) => Get(configObject)?.StartsWith("Link") == true;
        public static bool IsInternal(IConfigBase configObject) => Get(configObject)?.Internal == true;
        public static bool IsSystem400(IConfigBase configObject) => Get(configObject)?.StartsWith("System", "400") == true;
        public static bool IsSystem1200(IConfigBase configObject) => Get(configObject)?.StartsWith("System", "1200") == true;
        /// <summary>
        /// G2 must be the third part, as in "System.1200.G2". That subtype also makes IsSystem1200
        /// true.
        /// </summary>
        public static bool IsSystem1200G2(IConfigBase configObject) => Get(configObject)?.StartsWith("System", "1200", "G2") == true;
        public static bool IsGSD(IConfigBase configObject) => Get(configObject)?.GSD == true;
        public static bool IsGSDML(IConfigBase configObject) => Get(configObject)?.GSDML == true;
        public static bool IsET200SP(IConfigBase configObject) => Get(configObject)?.ET200SP == true;
        public static bool IsET200AL(IConfigBase configObject) => Get(configObject)?.ET200AL == true;
        /// <summary>
        /// EtCon, OpcServer, UPS8600 and Battery have no property, so these checks call Has
        /// directly.
        /// </summary>
        public static bool IsEtCon(IConfigBase configObject) => Get(configObject)?.Has("EtCon") == true;
        public static bool IsWinAC1500(IConfigBase configObject) => Get(configObject)?.WinAC1500 == true;
        public static bool IsOpcServer(IConfigBase configObject) => Get(configObject)?.Has("OpcServer") == true;
        public static bool IsUPS8600(IConfigBase configObject) => Get(configObject)?.Has("UPS8600") == true;
        /// <summary>
        /// The second Get runs only after the first gave a subtype with a PSU8600 part, so it is
        /// not null then. For example, "PSU8600.Rack" gives true.
        /// </summary>
        public static bool IsPSU8600ExtRack(IConfigBase configObject) => Get(configObject)?.Has("PSU8600") == true && Get(configObject).Rack;
        public static bool IsBattery(IConfigBase configObject) => Get(configObject)?.Has("Battery") == true;

        /// <summary>
        /// Null is passed on to the config-object checks, which then give false.
        /// </summary>
        public static bool IsSystemHMI(ICoreObject coreObject) => IsSystemHMI(coreObject?.GetConfigObject());
        public static bool IsSystemPC(ICoreObject coreObject) => IsSystemPC(coreObject?.GetConfigObject());
        public static bool IsSystem300(ICoreObject coreObject) => IsSystem300(coreObject?.GetConfigObject());
        public static bool IsSystem1500(ICoreObject coreObject) => IsSystem1500(coreObject?.GetConfigObject());
        public static bool IsPnPnCoupler(ICoreObject coreObject) => IsPnPnCoupler(coreObject?.GetConfigObject());
        public static bool IsUploadProxy(ICoreObject coreObject) => IsUploadProxy(coreObject?.GetConfigObject());
        public static bool IsLink(ICoreObject coreObject) => IsLink(coreObject?.GetConfigObject());
        public static bool IsInternal(ICoreObject coreObject) => IsInternal(coreObject?.GetConfigObject());

        /// <summary>
        /// Returns the text as given, with any empty segments kept, unlike the parts.
        /// </summary>
        public override string ToString() => SubType;

        /// <summary>
        /// The length test guards the index m_Parts[i], and &amp;&amp; skips the Select when there
        /// are too few parts, so "System" tested against ("System", "300") is false. All stops at
        /// the first mismatch.
        /// </summary>
        private bool StartsWith(params string[] parts) =>
            parts.Length <= m_Parts.Length && parts.Select((p, i) => string.Equals(p, m_Parts[i], StringComparison.OrdinalIgnoreCase)).All(x => x);

        /// <summary>
        /// Compares whole parts ignoring case, so a part that merely contains the text does not
        /// match.
        /// </summary>
        private bool Has(string part) => m_Parts.Any(p => string.Equals(p, part, StringComparison.OrdinalIgnoreCase));
    }
}
