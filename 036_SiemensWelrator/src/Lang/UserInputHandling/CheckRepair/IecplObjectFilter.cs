/*
 * Tells whether an IECPL object's block class is one the checks skip: AUXILIARY, OMS, OMS_DBI and
 * ARRAY_DB give true, and every other class gives false.
 */
namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
   using PlcLanguages.BlockLogic;
   using Types.DOLExternal.TypeSystem;

   internal static class IecplObjectFilter
   {
      public static bool IgnoreObject(IIECPLObject iecplObject)
      {
         var blockClass = iecplObject.Blocktype;
         switch (blockClass)
         {
            case BlockClass.AUXILIARY:
            case BlockClass.OMS:
            case BlockClass.OMS_DBI:
            case BlockClass.ARRAY_DB:
               return true;
         }
         return false;
      }
   }
}
