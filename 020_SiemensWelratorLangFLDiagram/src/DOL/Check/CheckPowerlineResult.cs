/*
 * Outcome of a powerline check: ok, none found, too many, or unexpected.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
  internal enum CheckPowerlineResult
  {
    ok,
    NoPowerlineFound,
    ToManyPowerlinesFound,
    FoundUnexpectedPowerline
  }
}
