using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;

namespace Siemens.Welrator.PlcLanguages.BrivobexPLL
{
  /// <summary>
  /// The general BRIVOBEX init service, which 036's ServiceContainer serves as ISCLInitService: the block factory and
  /// 026's OB creation call it for a new BRIVOBEX block, 009's compile unit collection for each new BRIVOBEX network.
  /// A general block and its networks have no individual content (a library's own service sets up its special blocks),
  /// so the block and the network stay as their factory made them: an empty block and an empty network.
  /// </summary>
  public sealed class BRIVOBEXInitService : ISCLInitService
  {
    public void Init(ICodeBlock codeBlock)
    {
    }

    public void InitBrivobexNetwork(ICompileUnit network)
    {
    }
  }
}
