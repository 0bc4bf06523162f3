// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface IMLString, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IMLString
    {
        /// <summary>The cultures the text is given in.</summary>
        System.Collections.Generic.IEnumerable<System.Globalization.CultureInfo> SupportedCultures { get; }

        string this[System.Globalization.CultureInfo cultureInfo] { get; }
    }
}
