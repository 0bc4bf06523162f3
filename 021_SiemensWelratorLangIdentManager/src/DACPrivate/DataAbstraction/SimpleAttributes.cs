using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum SimpleAttributes : byte
   {
      None = 0x00,
      SimpleAccess_Range = 0x01,
      SimpleAccess_ModificationTime = 0x02,
      SimpleAccess_Modifier = 0x04,

      /// <summary>
      /// 0x01 | 0x02 | 0x04 = 0x07.
      /// </summary>
      SimpleAccess_Attributes = SimpleAccess_Range | SimpleAccess_ModificationTime | SimpleAccess_Modifier,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      InterfaceAccessEntry = 8,
      ModificationTime = SimpleAccess_ModificationTime,
      OperandRange = SimpleAccess_Range,
      Range = SimpleAccess_Range,
      SimAccModifier = SimpleAccess_Modifier,
      SimpleAccessModifier = SimpleAccess_Modifier,
   }
}
