/*
 * Maps PLC information to the FLD target it builds for. It returns false with the default target
 * for a null PLC or for a scope the branches do not handle.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Target
{
  static class TargetToFLDTarget
  {
    //--------------------------------------------------------------------------
    //     static methods:

    public static bool TryGetFLDTarget(VELVOTROInfo plc,
      out FLDTarget fldTarget)
    {
      bool result = false;
      // Assigned first because an out parameter must be set on every path, including the ones that
      // return false.
      fldTarget = default(FLDTarget);

      if (plc != null)
      {
        // The classic check comes first, so a classic PLC maps to ET_200PRO whatever its PlcScope
        // is.
        if (plc.IsClassicPLC)
        {
          result = true;
          fldTarget = FLDTarget.ET_200PRO;
        }
        else if (plc.PlcScope == PlcScope.IPAS)
        {
          result = true;
          fldTarget = FLDTarget.ET_200SP;
        }
        else if (plc.PlcScope == PlcScope.LocalHost ||
           plc.PlcScope == PlcScope.Local)
        {
          result = true;
          fldTarget = FLDTarget.EZ_ET_ES;
        }
      }

      return result;
    }

    //-------------------------------------------------------------------
  }
}
