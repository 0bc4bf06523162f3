using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// States a debug information convert -  suitable for convert from STL code to LAD/STL/FBD code of a network
  /// This is not complete and is subject to further changes
  /// </summary>
  internal interface IDebugInformationLangConvFromSTL : IDebugInformationLangConvStlFbd
  {
    /// <summary>
    /// SetNet and SetTree give the target net and tree that the converted debug information goes
    /// to.
    /// </summary>
    bool SetNet(IFLDNet net);
    bool SetTree(IFLDTree tree);
  }
}
