using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.MakeConsistency;

namespace Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces
{
  /// <summary>
  /// This factory class provides methods used for wrapping the information of the compiler's make service output for the safety 
  /// make workflow in the TIA integration. 
  /// </summary>
  public interface IMakeServiceItemFactory
  {
    /// <summary>
    /// Wraps a single compiler make item for the safety make workflow.
    /// </summary>
    IMakeItemWrapper CreateMakeItem(IMakeConsistencyInfoItem makeItem);
    /// <summary>
    /// Wraps each item of the list.
    /// </summary>
    IList<IMakeItemWrapper> CreateMakeItemList(IList<IMakeConsistencyInfoItem> makeItems);
    /// <summary>
    /// Builds the result that splits wrapped items into ones to check and ones to compile.
    /// </summary>
    IMakeServiceResult CreateMakeServiceResult(IList<IMakeItemWrapper> makeItems);
  }

  /// <summary>
  /// This wrapper class evtalin make item of the compiler's make service.
  /// </summary>
  public interface IMakeItemWrapper
  {
    /// <summary>
    /// Gets the make action which has been entered during the first initialization of the SPL compiler.
    /// </summary>
    /// <value>The action.</value>
    MakeAction Action { get; }

    /// <summary>
    /// Gets the F-object which is affected by the make service.
    /// </summary>
    /// <value>The F-object.</value>
    IFObject FObject { get; }
  }

  /// <summary>
  /// This interface providies additional compiler-make service information which are needed for the TIA make workflow in failsafe integration.
  /// </summary>
  public interface IMakeServiceResult
  {
    /// <summary>
    /// Gets the items to check for validation.
    /// </summary>
    /// <value>The items to check.</value>
    IEnumerable<IMakeItemWrapper> ItemsToCheck { get; }
    /// <summary>
    /// Gets the items to compile.
    /// </summary>
    /// <value>The items to compile.</value>
    IEnumerable<IMakeItemWrapper> ItemsToCompile { get; }
  }
}
