// Stands in for the host framework's Siemens.Automation.Openness.State interface IImportState, as the PLC languages name it.
namespace Siemens.Automation.Openness.State
{
    public interface IImportState
    {
        /// <summary>The objects an import created at its top level, in the order it created them.</summary>
        System.Collections.Generic.IList<Siemens.Automation.Basics.Browsing.IBrowsable> RootObjects { get; }
        /// <summary>The options the import runs with.</summary>
        Siemens.Automation.DataExchange.Import.ImportOptions Options { get; set; }
    }
}
