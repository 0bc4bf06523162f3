using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Specifies the memory area an absolute access is targeted at.
   /// </summary>
   [PublicUse]
   public enum AbsoluteAccessTarget : byte
   {
      /// <summary>
      /// The classic memory area.
      /// </summary>
      ClassicRealm = 0,

      /// <summary>
      /// The retain memory area.
      /// </summary>
      RetainRealm = 1,

      /// <summary>
      /// The volatile memory area.
      /// </summary>
      VolatileRealm = 2,

      /// <summary>
      /// A parameter of the block.
      /// </summary>
      Parameter = 3,

      /// <summary>
      /// A local variable of the block.
      /// </summary>
      Local = 4,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      Any = 5,
      Counters = 6,
      DeclarationDictionary = 7,
      GlobalDataBlock = 8,
      InputOutput = 9,
      InstanceDataBlock = 10,
      LDMarker = 11,
      LocalStack = 12,
      Markers = 13,
      ProcessData = 14,
      Timers = 15,
      // The safety compiler's names for a data block's area (004 maps a DB area to GlobalDataBlock, an instance DB to InstanceDataBlock).
      DataBlock = GlobalDataBlock,
      DB = GlobalDataBlock,
      INSTANCE = InstanceDataBlock,
   }
}
