// Stands in for the host framework's Siemens.Automation.CommonServices.DisplayStrategy.
namespace Siemens.Automation.CommonServices
{
    public enum DisplayStrategy
    {
        Dialog,
        AllCells,
        Automatic,
        Both,
        CommandLine,
        Consistencycheck,
        DataView,
        Default,
        Detailed,
        DiffView,
        DisplayInMessageBox,
        DisplayOnDefaultContext,
        DisplayOnLogicalNetworkContext,
        DontClose,
        Error,
        ErrorOnly,
        Hover,
        MessageAttributes,
        MessageBox,
        MessageWindow,
        ModelessDialog,
        OutputWindow,
        S7StatusBar,
        Show,
        Simple,
        SimpleMessageBox,
        SimpleStatusBar,
        StatusBar,
        Text,
        Warning
    }
}
