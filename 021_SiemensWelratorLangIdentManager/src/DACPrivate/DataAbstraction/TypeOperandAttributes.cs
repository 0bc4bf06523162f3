using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum TypeOperandAttributes : ushort
   {
      None = 0x00,
      TypeOperand_Number = 0x01,
      TypeOperand_StructureModified = 0x02,
      TypeOperand_BlockType = 0x04,
      TypeOperand_CreationId = 0x08,
      TypeOperand_TrackingGuid = 0x010,

      /// <summary>
      /// 0x01 through 0x10 together give 0x1F.
      /// </summary>
      TypeOperand_Attributes = TypeOperand_Number | TypeOperand_StructureModified | TypeOperand_BlockType | TypeOperand_CreationId |
                               TypeOperand_TrackingGuid,
      // Members the PLC languages name that this copy lacked. The ident storage sets and tests them as dirty flags:
      // the two change flags are the attribute they follow, the others have free bits of their own.
      BlockType = TypeOperand_BlockType,
      BlockTypeChanged = TypeOperand_BlockType,
      ComplexAccessType = 0x20,
      CreationiId = TypeOperand_CreationId,
      ElementaryAccessType = 0x40,
      IndirectOperandTrace = 0x80,
      Number = TypeOperand_Number,
      StructureModified = TypeOperand_StructureModified,
      StructureModifiedRefChanged = TypeOperand_StructureModified,
      TrackingGuid = TypeOperand_TrackingGuid,
      TrackingGuidChanged = TypeOperand_TrackingGuid,
      TypeCreationIdChanged = TypeOperand_CreationId,
      TypeIndexReferenceChanged = TypeOperand_Number,
      TypeRId = 0x100,
   }
}
