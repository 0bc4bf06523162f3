using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum StorageAttributes : byte
   {
      None = 0x00,
      Storage_ParentSpecificStatement = 0x01,
      Storage_IsByteBool = 0x02,

      /// <summary>
      /// 0x02 | 0x01 = 0x03.
      /// </summary>
      Storage_Attributes = Storage_IsByteBool | Storage_ParentSpecificStatement,
      // Members the PLC languages name that this copy lacked (values follow the last one; StorageOffset and StorageType,
      // which the storage tests as flags, have free bits of their own).
      ByteBool = Storage_IsByteBool,
      IsByteBool = Storage_IsByteBool,
      IsByteBoolChanged = Storage_IsByteBool,
      ParentSpecificStatement = Storage_ParentSpecificStatement,
      ParentSpecificStatementChanged = Storage_ParentSpecificStatement,
      StorageOffset = 0x4,
      StorageType = 0x8,
   }
}
