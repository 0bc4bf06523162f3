using System;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
   /// <summary>
   /// A key value identifying a slot.
   /// </summary>
   internal class SlotId
   {
      /// <summary>
      /// IO-System number.
      /// </summary>
      private readonly ushort IOSystemNumber;

      /// <summary>
      /// Station number.
      /// </summary>
      private readonly ushort StationNumber;

      /// <summary>
      /// Slot number.
      /// </summary>
      private readonly ushort Slot;

      /// <summary>
      /// Initializes a new instance of the <see cref="SlotId"/> class.
      /// </summary>
      /// <param name="ioSystemNumber">The IO-System number.</param>
      /// <param name="stationNumberushort">The station number.</param>
      /// <param name="slot">The slot.</param>
      public SlotId(ushort ioSystemNumber, ushort stationNumberushort, ushort slot)
      {
         IOSystemNumber = ioSystemNumber;
         StationNumber = stationNumberushort;
         Slot = slot;
      }

      /// <summary>
      /// Get instance of SlotId from ModuleId.
      /// </summary>
      /// <param name="moduleId">The given moduleId.</param>
      /// <returns>The SlotId instance.</returns>
      public static SlotId GetSlotIdFromModuleId(ModuleId moduleId)
      {
         // Casts truncate, so ModuleId values above 65535 wrap into the ushort range.
         return new SlotId((ushort)moduleId.IoSystemNumber, (ushort)moduleId.StationNumber, (ushort)moduleId.Slot);
      }
      /// <summary>
      /// Serves as a hash function for a particular type.
      /// </summary>
      /// <returns>
      /// A hash code for the current <see cref="T:System.Object"/>.
      /// </returns>
      public override int GetHashCode()
      {
         // Bit fields overlap: station bits above 7 share positions with the IO-system number, so
         // distinct ids can collide; equality still compares all three fields.
         return (this.IOSystemNumber << 24) | (this.StationNumber << 16) | this.Slot;
      }

      /// <summary>
      /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
      /// </summary>
      /// <param name="otherId">The other object to compare.</param>
      /// <returns>
      /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
      /// </returns>
      public override bool Equals(object otherId)
      {
         SlotId other = otherId as SlotId;
         if (other == null)
         {
            return false;
         }
         else
         {
            // Equality needs all three numbers to match; a subclass instance with equal numbers
            // also compares equal.
            return other.IOSystemNumber == this.IOSystemNumber &&
                   other.StationNumber == this.StationNumber &&
                   other.Slot == this.Slot;
         }
      }

      public static bool operator ==(SlotId idL, SlotId idR)
      {
         // Two null references are equal; a null on the left alone is unequal.
         if (ReferenceEquals(idL, null))
         {
            return ReferenceEquals(idR, null);
         }
         return idL.Equals(idR);
      }

      public static bool operator !=(SlotId idL, SlotId idR)
      {
         return !(idL == idR);
      }
   }
}
