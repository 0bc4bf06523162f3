/*
 * Keeps the ASOM_v06 UDT transform, only setting Parent to a new DataType.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
  internal class UDT : ASOM_v06.UDT
  {
    public UDT()
    {
      Parent = new DataType();
    }
  }
}
