namespace Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    /// <summary>One object of a print action: the action data it is printed with.</summary>
    public interface IActionDataPrintItem
    {
        IActionData ActionData { get; }
    }
}
