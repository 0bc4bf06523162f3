/*
 * Pairs a block with a compile unit to identify the context of a check.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
  internal interface IFlgIdentification
  {
    IBlock ContextIdentifier { get; }

    ICompileUnit DataTag { get; }
  }
}
