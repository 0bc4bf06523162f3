namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums
{
    /// <summary>The family of a controller as the PLC languages' libraries tell them apart (Undefined when not known).</summary>
    public enum PlcFamily
    {
        Undefined,
        S73xx,
        S74xx,
        S71200,
        S71500_WarfrontierPLC,
        S71200G2,
        S7_1500R_H,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        S7400 = 7,
        S7_1500 = 8,
        // The names the library type helper switches on.
        PlcUnknown = Undefined,
        PlcS7300 = S73xx,
        PlcS7400 = S74xx,
        PlcS71200 = S71200,
        PlcS71500 = S7_1500,
        PlcU300CPU = 9,
    }
}
