namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// The type support provider of the PLC languages.
    /// </summary>
    public interface ITypeSupportProvider
    {
        /// <summary>A creator of versions of the provider's library type.</summary>
        Siemens.Automation.CommonServices.Library.IVersionCreator GetVersionCreator();
    }
}
