using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum TypeOperandAttributes : byte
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
      // Members the PLC languages name that this copy lacked (values follow the last one).
      BlockType = TypeOperand_BlockType,
      BlockTypeChanged = TypeOperand_BlockType,
      ComplexAccessType = 34,
      CreationiId = TypeOperand_CreationId,
      ElementaryAccessType = 36,
      IndirectOperandTrace = 37,
      Number = TypeOperand_Number,
      StructureModified = TypeOperand_StructureModified,
      StructureModifiedRefChanged = 40,
      TrackingGuid = TypeOperand_TrackingGuid,
      TrackingGuidChanged = TypeOperand_TrackingGuid,
      TypeCreationIdChanged = TypeOperand_CreationId,
      TypeIndexReferenceChanged = 44,
      TypeRId = 45,
   }
}
