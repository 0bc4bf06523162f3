/*
 * Static helpers that work on cross-reference data for identifiers in PLC blocks. They get a
 * block's identifier manager from its business-logic object and find an identifier's location by
 * network id and uid. They also reach the owning block through the identifier manager's context
 * and read the raw pointer value of Pointer or Any constants to test whether it addresses the
 * marker area. GetIdentManager and GetXRefLocation throw CrossRefException instead of returning
 * null when the lookup fails.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager
{
  internal static class IdentHelpers
  {
    public static IIdentManagerExternal GetIdentManager(ICoreObject block)
    {
      // The as-cast yields null both when no business logic exists and when it is not an
      // IIECPLObject, so both cases raise the same exception.
      IIECPLObject businessLogicBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IIECPLObject;
      if (businessLogicBlock == null)
        throw new CrossRefException("Could not load BL for block.");
      return businessLogicBlock.IdentManager;
    }

    public static CrossRefLocation GetXRefLocation(this IIdent ident, int netId, int uid)
    {
      if (ident == null)
        throw new ArgumentNullException(nameof (ident));
      // The first location whose NetId and UId both match is returned, and any later duplicates
      // are ignored.
      foreach (CrossRefLocation location in ident.Locations)
      {
        if (location.NetId == netId && location.UId == uid)
          return location;
      }
      throw new CrossRefException("Ident with RefId " + ident.RefId.ToString() + " does not have a xRef location with netId " + netId.ToString() + " and uid " + uid.ToString());
    }

    public static ICoreObject GetParentBlock(this IIdent ident)
    {
      if (ident == null)
        throw new ArgumentNullException(nameof (ident));
      return ident.IdentManager.ExternalContext.ContextObject;
    }

    public static bool IsMarker(IConstant pointer)
    {
      // The cast to int keeps only the low 32 bits of the 64-bit pointer value, and only those
      // bits reach GetIoType.
      int pointerValue = (int) GetPointerValue(pointer);
      SimaticAddressRange ioType = (SimaticAddressRange) IOAddress.GetIoType(pointerValue);
      return ioType == SimaticAddressRange.Marker;
    }

    public static ulong GetPointerValue(IConstant pointer)
    {
      switch (pointer.ConstantFormat)
      {
        case Format.Pointer:
          return pointer.ConstantValue.Value64;
        case Format.Any:
          // An Any constant nests its pointer inside the Any value, so it is read from there
          // rather than from Value64.
          return pointer.ConstantValue.AnyVal.pointer_val.Ptr;
        default:
          throw new ArgumentException("The parameter pointer is not of type Pointer or Any.");
      }
    }
  }
}
