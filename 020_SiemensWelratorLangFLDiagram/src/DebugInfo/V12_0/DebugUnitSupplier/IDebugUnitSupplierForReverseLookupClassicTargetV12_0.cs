/*
 * Declares one lookup from a long SAC value to an int, named as a network UId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
  internal interface IDebugUnitSupplierForReverseLookupClassicTargetV12_0
  {
    int GetNetUId(long SAC);
  }
}
