using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Printing.FHwcn {
  /// <summary>
  /// Class contains methods for the print of F-CPU hardware configuration on server side.
  /// </summary>
  public class FailsafePrintServer : AbstractDlc, IServiceProvider, Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintServer {
    /// <summary>
    /// Running number for print nodes: it starts at 0 and goes up by one for each node created,
    /// until it is reset.
    /// </summary>
    private int m_NextCreationNumber;

    /// <summary>
    /// Dummy constructor to disable default constructor
    /// </summary>
    private FailsafePrintServer() {
      m_NextCreationNumber = 0;
    }

    /// <summary>
    /// Sets NextCreationNumber to 0
    /// </summary>
    public void ResetNextCreationNumber() {
      // Call this before building a new tree if its node numbers should start again at 0;
      // otherwise the numbers carry on from the last tree.
      m_NextCreationNumber = 0;
    }

    /// <summary>
    /// Creates a new IPrintElement
    /// </summary>
    /// <param name="printId">Print Id</param>
    /// <param name="key">Key to store</param>
    /// <param name="val">Value to store</param>
    /// <returns>Created print element. Never returns null.</returns>
    Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintElement Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintServer.CreatePrintElement(string printId, string key, string val) {
        // Same as the overload below, with no extra object.
        return ((Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintServer)this).CreatePrintElement(printId, key, val, null);
    }

    /// <summary>
    /// Creates a new IPrintElement with additional object parameter
    /// </summary>
    /// <param name="printId">Print Id</param>
    /// <param name="key">Key to store</param>
    /// <param name="val">Value to store</param>
    /// <param name="obj">Additional object to store</param>
    /// <returns>Created print element. Never returns null.</returns>
    Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintElement Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintServer.CreatePrintElement(string printId, string key, string val, object obj) {
      return new Siemens.Welrator.Safety.Printing.FHwcn.PrintElement(printId, key, val, obj);
    }

    /// <summary>
    /// Creates a new IPrintNode
    /// </summary>
    /// <param name="printNodeType">Type for the print node ("Master"|"Slave|"Module"|"Channel"|...)</param>
    /// <returns>Created IPrintNode. Newer returns null.</returns>
    /// <remarks>PrintServer increment and sets CreationNumber on the created print node.</remarks>
    Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintServer.CreatePrintNode(string printNodeType) {
      // Same as the overload below, with a null id, so it also uses up a creation number.
      return ((Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintServer)this).CreatePrintNode(printNodeType, null);
    }

    /// <summary>
    /// Creates a new IPrintNode
    /// </summary>
    /// <param name="printNodeType">Type for the print node ("Master"|"Slave|"Module"|"Channel"|...)</param>
    /// <param name="printNodeId">Optional identifier for the printNode. Can be null.</param>
    /// <returns>Created IPrintNode. Newer returns null.</returns>
    /// <remarks>PrintServer increment and sets CreationNumber on the created print node.</remarks>
    Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintServer.CreatePrintNode(string printNodeType, string printNodeId) {
      // The node gets the current number first and the counter is increased after. For example,
      // the first node after a reset gets 0 and the counter becomes 1.
      PrintNode pn = new PrintNode(printNodeType, printNodeId);
      ((Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode)pn).CreationNumber = m_NextCreationNumber;
      m_NextCreationNumber++;
      return pn;
    }

    /// <summary>
    /// Gets requested service, if available
    /// </summary>
    /// <param name="serviceType">requested service type</param>
    /// <returns>requested service; null if no service available</returns>
    public object GetService( Type serviceType ) {
      // Only an exact match with this class type returns the instance.
      if (serviceType == typeof(FailsafePrintServer)) {
        return this;
      }

      return null;
    }


  }
}
