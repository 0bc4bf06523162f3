namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The feature level of <see cref="IMDDPlusServiceEdit.IecplBindingWithMultipleSerialNumbers"/>: where bindings
    /// may be loaded with different serial numbers (0: nowhere).
    /// </summary>
    public enum IecplBindWithMultipleSerialNumbers
    {
        Download = 1,
        Simulation = 2,
    }
}
