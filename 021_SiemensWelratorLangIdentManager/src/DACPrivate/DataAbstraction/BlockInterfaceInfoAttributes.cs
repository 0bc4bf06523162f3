using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum BlockInterfaceInfoAttributes : byte
   {
      None = 0x00,
      TypeOperandRefId = 0x01,
      ParameterModified = 0x02,
      StructureModified = 0x04,
      BlockParameterInfos = 0x08,
      InterfaceModified = 0x10,
      BlockType = 0x20,
      CreationId = 0x40,

      /// <summary>
      /// 0x01 through 0x40 together give 0x7F; one bit of the byte is left.
      /// </summary>
      BlockInterfaceInfo_Attributes = TypeOperandRefId | ParameterModified | StructureModified | BlockParameterInfos | InterfaceModified | BlockType | CreationId,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      BlockParameterInfo = BlockParameterInfos,
      EnumName = 129,
      EnumValue = 130,
      InterfaceTRef = 131,
      InterfaceType = 132,
      ParameterType = 133,
   }
}
