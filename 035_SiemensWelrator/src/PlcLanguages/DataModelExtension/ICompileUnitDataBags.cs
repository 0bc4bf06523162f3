namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The compile units' data bags (the data bags a compile unit hands out as a service).
    /// </summary>
    public interface ICompileUnitDataBags
    {
    }
}
