// Stands in for the host framework's Siemens.Automation.DomainServices.UI.CompileService interface ICompileViewLogic, as the PLC languages name it:
// the logic of the compile output view (its feedback context and the summary line it shows).
namespace Siemens.Automation.DomainServices.UI.CompileService
{
    public interface ICompileViewLogic
    {
        /// <summary>The feedback context the view shows the compile messages of.</summary>
        Siemens.Automation.CommonServices.IFeedbackContext FeedbackContext { get; }

        /// <summary>The summary line of the last compile.</summary>
        Siemens.Automation.Basics.MultiLanguageString SummaryText { get; set; }
    }
}
