/*
 * Numbers the kinds of ident business logic. These values are serialized in binary files, so an
 * existing number must keep its meaning and must not be reassigned to another kind.
 */
namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   public enum IdentBusinessLogics : int
   {
      // ATTENTION: These values came from an old API (Siemens.Simatic.Lang.Block.OnlineVariableService.Internal) and are
      // serialized in binary files (GPF and GPR files)
      Undef = 0,
      Ident = 1,
      Label = 2,
      /// <summary>
      /// The numbers 3, 10, 13 and 30 are unassigned, so the values are not contiguous.
      /// </summary>
      Instruction = 4,
      BlockInterfaceInfo = 5,
      FBBlock = 6,
      FCBlock = 7,
      AufDBBlock = 8,
      DepDBBlock = 9,
      Expression = 11,
      Constant = 12,
      Alarm = 14,
      Address = 15,
      SimaticStorage = 16,
      SimpleAccess = 17,
      GlobalAccess = 18,
      InterfaceAccess = 19,
      MultInstAccess = 20,
      DBBlock = 21,
      DataTypeBlock = 22,
      DataTypeAccess = 23,
      IndirectDBAccess = 24,
      OBBlock = 25,
      ThisBlock = 26,
      StructuredTagAccess = 27,
      LocalConstant = 28,
      DirectType = 29,
      LiteralConstant = 31,
      GlobalConstant = 32,
      ReferenceOperand = 33,
      FBTBlock = 34,
      MTHBlock = 35,
      CBBlock = 36,

      /// <summary>
      /// NamedValueType and NamedValue take 37 and 38, the next numbers after CBBlock's 36.
      /// </summary>
      NamedValueType = 37,
      NamedValue = 38
   }
}
