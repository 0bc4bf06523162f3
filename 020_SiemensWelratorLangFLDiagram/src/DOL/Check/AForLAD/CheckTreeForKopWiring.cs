/*
 * Selects which of two wiring-check variants, Classic or IEC, applies to a tree.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.AForLAD
{
  internal enum CheckTreeForKopWiring
  {
    Classic,
    IEC
  }
}
