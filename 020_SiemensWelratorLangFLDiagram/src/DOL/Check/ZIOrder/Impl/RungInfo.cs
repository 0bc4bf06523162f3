/*
 * Holds one rung's number and the UIds of its parts, which the creator fills in.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Impl
{
  internal class RungInfo
  {
    public RungInfo(int rungNumber)
    {
      RungNumber = rungNumber;
    }

    public int RungNumber { get; private set; }

    public IList<int> UIdsOfRung { get; set; }
  }
}
