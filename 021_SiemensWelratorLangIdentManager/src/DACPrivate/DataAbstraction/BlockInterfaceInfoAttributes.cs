using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum BlockInterfaceInfoAttributes : ushort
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
      // Members the PLC languages name that this copy lacked. Those the ident storage tests as dirty flags have free
      // bits of their own.
      BlockParameterInfo = BlockParameterInfos,
      EnumName = 0x80,
      EnumValue = 0x100,
      InterfaceTRef = 0x200,
      InterfaceType = 0x400,
      ParameterType = 0x800,
   }
}
