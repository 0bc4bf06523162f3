/*
 * Header printing sits behind a proxy. The nested Dlc forwards PrintHeader to an
 * IecplPrintingSupport that it creates, and that object's explicit interface method hands the call
 * to the PrintHeader it inherits from PrintingIECPLObject.
 */
namespace Siemens.Welrator.PlcLanguages.Printing {
  using System.Diagnostics.CodeAnalysis;
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.CommonServices.Printing;
  using Siemens.Automation.CommonServices.Printing.Content;
  using Siemens.Automation.CommonServices.Printing.Service;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Dlc missing.")]
  internal class IecplPrintingSupport : PrintingIECPLObject, IIecplPrintingSupport {
    /// <summary>
    /// Private, so within this code the only instances come from the nested Dlc's
    /// CreateImplementation.
    /// </summary>
    private IecplPrintingSupport() {
    }

    /// <summary>
    /// Explicit, so this header printing is reached only through the interface; all three arguments
    /// pass through unchanged.
    /// </summary>
    void IIecplPrintingSupport.PrintHeader(ICoreObject payload, IClientContentDocument document, IDocumentationEventLogger eventLogger) {
      this.PrintHeader(payload, document, eventLogger);
    }

    private class Dlc : ProxyDlcBase<IIecplPrintingSupport>, IIecplPrintingSupport {
      protected override IIecplPrintingSupport CreateImplementation() {
        return new IecplPrintingSupport();
      }

      protected override IDlc Clone(IWorkingContext workingContext) {
        // The new proxy is attached to the given working context before it is returned.
        var dlc = new Dlc();
        ((IDlc)dlc).Attach(workingContext);
        return dlc;
      }

      public void PrintHeader(ICoreObject payload, IClientContentDocument document, IDocumentationEventLogger eventLogger) {
        this.Implementation.PrintHeader(payload, document, eventLogger);
      }
    }
  }
}
