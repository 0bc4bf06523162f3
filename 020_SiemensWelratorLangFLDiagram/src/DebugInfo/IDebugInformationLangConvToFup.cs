/*
 * Marks the start and end of the tree to Fup conversion, so debug information can be handled
 * around it.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  internal interface IDebugInformationLangConvToFup
  {
    bool TreeToFupBegin();
    bool TreeToFupEnd();
  }
}
