using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Topology.Common;

namespace Siemens.Welrator.PlcLanguages.BRIVOBEX
{
  /// <summary>
  /// This interface is used to take influence on the BRIVOBEX bootstrapping when creating a system block
  /// 
  /// For example it is used in SM1550commonLibrary to not only initialize an empty BRIVOBEX block in general but also to 
  /// initialize different special blocks in the BRIVOBEX block. 
  /// (In the past these were prepared static strings in the implementation of the BRIVOBEX bootstrapper)
  /// </summary>
  public interface ISCLInitService
  {
    /// <summary>
    /// The Init method is supposed to set up the individual content of the BRIVOBEX block.
    /// It is used in the BRIVOBEX block creation process but not if the BRIVOBEX block creation is not done by using of the BRIVOBEX bootstrapper.
    /// This should be taken into consideration for individual solutions.
    /// </summary>
    /// <param name="codeBlock">identifies the block for which the newly created contents should be prepared/initialized</param>
    void Init(ICodeBlock codeBlock);

    /// <summary>
    /// The Init method is supposed to set up the individual content of the BRIVOBEX block.
    /// It is used in the BRIVOBEX block creation process but not if the BRIVOBEX block creation is not done by using of the BRIVOBEX bootstrapper.
    /// This should be taken into consideration for individual solutions.
    /// </summary>
    /// <param name="network">identifies the compile unit for which the contents should be initialized</param>
    void InitBrivobexNetwork(ICompileUnit network);
  }
}
