// Stands in for the host framework's Siemens.Automation.DomainServices.UI.CompileService delegate
// CompileSummaryTextCallback: how a compile command hands its summary text to whoever shows it.
namespace Siemens.Automation.DomainServices.UI.CompileService
{
    public delegate void CompileSummaryTextCallback(Siemens.Automation.Basics.MultiLanguageString summaryText);
}
