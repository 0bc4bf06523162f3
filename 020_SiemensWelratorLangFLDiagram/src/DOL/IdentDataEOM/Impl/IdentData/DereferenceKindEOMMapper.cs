/*
 * Converts between the flag enums DereferenceKindEOM and DerefFlags in both directions, carrying
 * over only the Deref and DerefArray bits. Each method first rejects any other set bit with an
 * ArgumentException. It then maps each of the two bits on its own, so None maps to None and both
 * bits together map to both.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
  internal static class DereferenceKindEOMMapper
  {
    public static DerefFlags GetDerefFlags(DereferenceKindEOM derefKind)
    {
      DerefFlags derefFlags = DerefFlags.None;

      // Masks out the two supported bits; any bit left over makes the result non-zero and throws
      // before anything is mapped.
      if ((derefKind & ~(DereferenceKindEOM.Deref | DereferenceKindEOM.DerefArray)) != 0)
      {
        throw new ArgumentException("Not supported bit pattern: " + derefKind.ToString(), "derefKind");
      }

      if ((derefKind & DereferenceKindEOM.Deref) == DereferenceKindEOM.Deref)
      {
        derefFlags |= DerefFlags.Deref;
      }

      if ((derefKind & DereferenceKindEOM.DerefArray) == DereferenceKindEOM.DerefArray)
      {
        derefFlags |= DerefFlags.DerefArray;
      }

      return derefFlags;
    }

    public static DereferenceKindEOM GetDereferenceKind(DerefFlags flags)
    {
      DereferenceKindEOM derefKind = DereferenceKindEOM.None;

      // Makes the same rejection as above, done on the int values of DerefFlags.
      if (((int)flags & ~((int)(DerefFlags.Deref | DerefFlags.DerefArray))) != 0)
      {
        throw new ArgumentException("Not supported bit pattern: " + flags.ToString(), "flags");
      }

      if (((int)flags & (int)DerefFlags.Deref) == (int)DerefFlags.Deref)
      {
        derefKind |= DereferenceKindEOM.Deref;
      }

      if (((int)flags & (int)DerefFlags.DerefArray) == (int)DerefFlags.DerefArray)
      {
        derefKind |= DereferenceKindEOM.DerefArray;
      }

      return derefKind;
    }
  }
}
