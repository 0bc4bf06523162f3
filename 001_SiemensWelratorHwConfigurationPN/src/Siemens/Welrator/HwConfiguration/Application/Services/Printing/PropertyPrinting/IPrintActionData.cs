namespace Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting
{
    using System.Globalization;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    /// <summary>The data of a print action: what every action with items has, and the culture the texts are printed in.</summary>
    public interface IPrintActionData : IItemizedActionData
    {
        CultureInfo Culture { get; }

        /// <summary>The printout the action fills.</summary>
        IPrintingData PrintingData { get; }
    }
}
