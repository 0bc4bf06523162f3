namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface
{
    /// <summary>
    /// Property adapter name generator
    /// </summary>
    interface IPropertyAdapterNameGenerator
    {
        /// <summary>
        /// Returns the input string with appended unhyphenated GUID.
        /// </summary>
        string GetUniqueName(string propertyName);
    }
}
