/*
 * An STL statement that also carries a settable debug information element, whose id and type serve
 * as its collection key.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  internal interface IDebugInfoSTLStatement : IAwlStatementInternal
  {
    IDebugInformationCollectionKeyProvider DIElement { get; set; }
  }
}
