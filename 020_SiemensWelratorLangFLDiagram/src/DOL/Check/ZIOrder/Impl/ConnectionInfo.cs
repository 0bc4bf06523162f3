/*
 * Pairs one part connection with two numbers looked up once, at construction, by the UId of the
 * connected part: the rung that part belongs to and its ZI index. All three values are read-only
 * afterwards.
 */
using System;
using System.Collections.Generic;
using DOLPrivateFLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Impl
{
  internal class ConnectionInfo
  {
    public ConnectionInfo(DOLPrivateFLDInterface.IFLDPartConnection con,
      IDictionary<int, int> partUIdToRungNumber,
      IDictionary<int, int> partUIdToZIIndex)
    {
      if (con == null)
      {
        throw new ArgumentNullException("con");
      }
      if (partUIdToRungNumber == null)
      {
        throw new ArgumentNullException("partUIdToRungNumber");
      }

      Con = con;
      //set rungnumber
      int valueToTest = con.Part.UId;
      // Both dictionary indexers throw KeyNotFoundException when the UId is not a key, so both
      // maps must already contain every connected part.
      RungNumber = partUIdToRungNumber[valueToTest];
      //set index
      ZIIndexOfPart = partUIdToZIIndex[valueToTest];
    }

    public DOLPrivateFLDInterface.IFLDPartConnection Con { get; private set; }

    public int RungNumber { get; private set; }

    public int ZIIndexOfPart { get; private set; }
  }
}
