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
    }
}
