/*
 * Maps between OBInterfaceTypeOpns values and display strings, and from OBInterfaceKind to
 * OBInterfaceTypeOpns, through two separate stateless switch methods. Any value outside the listed
 * cases, such as an out-of-range cast integer, raises InvalidOperationException instead of falling
 * back to a default.
 */
using System;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.PLRegEx.Internal;
using Siemens.Welrator.Lang.PLRegEx;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Types.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public static class OBInterfaceTypeOpnsMapper
  {
    public static String OBInterfaceTypeToString(OBInterfaceTypeOpns ifType)
    {
      switch (ifType)
      {
        case OBInterfaceTypeOpns.None:
          return "None";
        case OBInterfaceTypeOpns.ClassicInterface:
          return "Classic";
        case OBInterfaceTypeOpns.ImprovedInterface:
          return "Improved";
        // NoInterface yields the same string as None, so the returned text alone does not tell
        // these two options apart.
        case OBInterfaceTypeOpns.NoInterface:
          return "None";
        default:
          throw new InvalidOperationException(String.Format("Invalid value for OBInterfaceTypeOpns: {0}.", ifType));
      }
    }

    /// <summary>
    /// The input is an OBInterfaceKind enum, not text, and each kind maps one to one onto the
    /// like-named option, so NoInterface and None stay distinct here.
    /// </summary>
    public static OBInterfaceTypeOpns StringToOBInterfaceType(OBInterfaceKind ifType)
    {
      switch (ifType)
      {
        case OBInterfaceKind.None:
          return OBInterfaceTypeOpns.None;
        case OBInterfaceKind.Classic:
          return OBInterfaceTypeOpns.ClassicInterface;
        case OBInterfaceKind.Improved:
          return OBInterfaceTypeOpns.ImprovedInterface;
        case OBInterfaceKind.NoInterface:
          return OBInterfaceTypeOpns.NoInterface;
        default:
          throw new InvalidOperationException(String.Format("Invalid value for OBInterfaceTypeOpns: {0}.", ifType));
      }
    }
  }
}
