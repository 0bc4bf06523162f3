using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data
{
    /// <summary>
    /// Stores member attributes like Mapping or Offsets.
    /// </summary>
    internal sealed class ParameterPassingT
    {
        /// <summary>
        /// Get or set Static Classic Slot (Pragma SLOT), obsolete. Use SlotNumber instead.
        /// </summary>
        public uint? ClassicSlot { get; set; }

        /// <summary>
        /// Get or set Dynamic Slot (Pragma SLOT)
        /// </summary>
        public uint? SlotNumber { get; set; }
        /// <summary>
        /// Get or set Bitoffset (Pragma BITPOS)
        /// </summary>
        public uint? RelativeBitoffset { get; set; }

        /// <summary>
        /// Get or set Retain Bitoffset (Pragma BITPOS)
        /// </summary>
        public uint? MIRetainRelativeBitOffset { get; set; }

        /// <summary>
        /// Get or set Volatile Bitoffset (Pragma BITPOS)
        /// </summary>
        public uint? MIVolatileRelativeBitOffset { get; set; }

        /// <summary>
        /// Get or set Classic Bitoffset (Pragma BITPOS)
        /// </summary>
        public uint? MIClassicRelativeBitOffset { get; set; }
    }
}
