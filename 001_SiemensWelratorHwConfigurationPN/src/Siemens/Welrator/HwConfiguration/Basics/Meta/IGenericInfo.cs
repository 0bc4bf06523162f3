namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>
    /// Generic data of the meta data: values by name (e.g. "FactoryServiceId", the DLC that makes a user control).
    /// </summary>
    public interface IGenericInfo
    {
        /// <summary>The value of the name, or null where the data hold none.</summary>
        string GetValue(string name);
    }
}
