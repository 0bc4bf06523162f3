namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat
{
    /// <summary>The kind of a variable table.</summary>
    public enum VarTableType
    {
        Undefined,
        Watch,
        Force
    }
}
