using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Welrator.PlcLanguages.PLCheck;
namespace Siemens.Welrator.PlcLanguages.PLCrossRef;

/// <summary>
/// Prints the assignment list: the grids shown (inputs/outputs, memory, and timers and counters
/// where shown), one after the other, for the frame information they belong to.
/// </summary>
internal sealed class PrintSupporterStructured : IPrintSupporterStructured
{
    internal PrintSupporterStructured(IWorkingContext workingContext, IFrameInformation frameInformation, IDomainGrid[] domainGrids)
    {
        WorkingContext = workingContext;
        ContextObject = frameInformation;
        DomainGrids = domainGrids ?? throw new ArgumentNullException(nameof(domainGrids));
        DomainGridPrintContentExtractor = new GridsContentExtractor(DomainGrids);
    }

    internal IWorkingContext WorkingContext { get; }

    /// <summary>The object the grids show.</summary>
    public object ContextObject { get; }

    /// <summary>The grids to print, in print order.</summary>
    internal IReadOnlyList<IDomainGrid> DomainGrids { get; }

    public IDocumentationContentExtractor DomainGridPrintContentExtractor { get; }

    /// <summary>The printable content of the grids, in the order given.</summary>
    private sealed class GridsContentExtractor : IDocumentationContentExtractor
    {
        internal GridsContentExtractor(IReadOnlyList<IDomainGrid> domainGrids)
        {
            DomainGrids = domainGrids;
        }

        internal IReadOnlyList<IDomainGrid> DomainGrids { get; }

        /// <summary>Each grid writes its content through its own extractor, where it offers one.</summary>
        public void GetContent(object contentProvidingObject, IClientContentDocument contentDocument, Siemens.Automation.CommonServices.Printing.Service.IDocumentationEventLogger eventLogger)
        {
            foreach (IDomainGrid domainGrid in DomainGrids)
            {
                (domainGrid as IPrintSupporter)?.DomainGridPrintContentExtractor?.GetContent(contentProvidingObject, contentDocument, eventLogger);
            }
        }

        /// <summary>The grids are printed as one piece: there is nothing below them.</summary>
        public object[] GetSubstructure(object contentProvidingObject, Siemens.Automation.CommonServices.Printing.Service.IDocumentationAttributes documentationAttributes)
        {
            return new object[0];
        }
    }
}
