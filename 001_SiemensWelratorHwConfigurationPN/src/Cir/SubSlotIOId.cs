using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
   /// <summary>
   /// A key value identifying the input or output data of a subslot.
   /// </summary>
   internal class SubSlotIOId
   {
      /// <summary>
      /// Api.
      /// </summary>
      private readonly uint m_Api;

      /// <summary>
      /// Slot.
      /// </summary>
      private readonly ushort m_Slot;

      /// <summary>
      /// SubSlot.
      /// </summary>
      private readonly ushort m_SubSlot;

      /// <summary>
      /// IsInput.
      /// </summary>
      private readonly bool m_IsInput;

      /// <summary>
      /// Initializes a new instance of the <see cref="SubSlotIOId"/> class.
      /// </summary>
      /// <param name="api">The Api.</param>
      /// <param name="slot">The slot.</param>
      /// <param name="subslot">The subslot.</param>
      /// <param name="isInput">IsInput.</param>
      public SubSlotIOId(uint api, ushort slot, ushort subslot, bool isInput)
      {
         m_Api = api;
         m_Slot = slot;
         m_SubSlot = subslot;
         m_IsInput = isInput;
      }
      /// <summary>
      /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table. 
      /// </summary>
      /// <returns>
      /// A hash code for the current <see cref="T:System.Object"/>.
      /// </returns>
      public override int GetHashCode()
      {
         int isInput = m_IsInput ? 1 : 0;
         // Slot, subslot, flag and the full 32-bit API are ORed together, so API bits above 7
         // overlay the other fields; hashes may collide while Equals still compares each field.
         int value = (this.m_Slot << 24) | (this.m_SubSlot << 16) | (isInput << 8) | unchecked((int)this.m_Api);
         return value;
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
         SubSlotIOId other = otherId as SubSlotIOId;
         if (other == null)
         {
            return false;
         }
         else
         {
            return other.m_Api == this.m_Api &&
                   other.m_Slot == this.m_Slot &&
                   other.m_SubSlot == this.m_SubSlot &&
                   other.m_IsInput == this.m_IsInput;
         }
      }

      public static bool operator ==(SubSlotIOId idL, SubSlotIOId idR)
      {
         // Null on both sides counts as equal, null on one side as unequal.
         if (ReferenceEquals(idL, null))
         {
            return ReferenceEquals(idR, null);
         }
         return idL.Equals(idR);
      }

      public static bool operator !=(SubSlotIOId idL, SubSlotIOId idR)
      {
         return !(idL == idR);
      }
   }
}
