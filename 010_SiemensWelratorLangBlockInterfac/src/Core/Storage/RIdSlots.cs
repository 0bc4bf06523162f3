using System;
using System.Text;
using System.Globalization;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// storage for RID data of parameters of type pointer.
    /// see PLI notes NNK_CR_S7_Block_Interface_Core_Cross_Ref-AI_RID_ROM_fuer_ROM_PLUS_und_PBK_V1.3.doc
    /// </summary>
    internal sealed class RIdSlots
    {
        public const byte InvalidSlot = 0x00;    // param has no RID
        public const byte ErroneousSlot = 0xff;  // RID measured, but erroneous
        internal const string EmptySlots = "0";
        /// <summary>
        /// Bit table: bit (index % 8) of byte (index / 8) marks slot index as used, so 32 bytes
        /// cover slots 0 to 255.
        /// </summary>
        private byte[] m_Slots;
        private byte m_HighestUsedIndex;
        private byte m_NextIndex;  // if m_Slot = 0, next is 1

        /// <summary>
        /// Index is 0 to 252 + 2, according to hardware documentation for RID
        ///
        /// </summary>
        public bool this[byte index]
        {
            get
            {
                byte slot = m_Slots[index / 8];
                return (slot & (1 << (index & 0x07))) != 0;
            }
            private set
            {
                byte b = (byte)(1 << (index & 0x07));
                if (value)
                {
                    m_Slots[index / 8] |= b;
                }
                else
                {
                    m_Slots[index / 8] &= (byte)~b;
                }
            }
        }

        public bool HasSlots
        {
            get { return m_HighestUsedIndex > 0; }
        }

        public RIdSlots()
        {
            m_Slots = new byte[256 / 8];
            // Marks slot 0 as used so it is never handed out; 0 is InvalidSlot and also the "no
            // slot" result of TryRequestSlot.
            m_Slots[0] = 1;
            m_NextIndex = 1;
        }

        public RIdSlots(string data) : this()
        {
            if (string.IsNullOrEmpty(data) || data == EmptySlots)
            {
                return;
            }
            // Two hex digits per byte, lowest slots first; an odd trailing digit is ignored.
            for (int idx = 0; idx < data.Length / 2; idx++)
            {
                byte b = byte.Parse(data.Substring(idx * 2, 2), System.Globalization.NumberStyles.HexNumber);
                m_Slots[idx] = b;
                if (b != 0)
                {
                    // Highest used index is the top set bit of the last nonzero byte, e.g. "0103"
                    // gives byte 1 = 0x03, so 15 counts down to 9.
                    m_HighestUsedIndex = (byte)((idx + 1) * 8 - 1);
                    byte bitMask = 0x80;
                    while ((b & bitMask) == 0)
                    {
                        bitMask >>= 1;
                        m_HighestUsedIndex--;
                    }
                }
            }
            // Searching resumes at the highest loaded slot, so freed slots below it are found only
            // after wrapping past 252.
            m_NextIndex = m_HighestUsedIndex;
        }

        /// <summary>
        /// Returns the next available slot
        /// </summary>
        /// <remarks>
        /// Slots below the highest used slot will be reused
        /// Slots *above* the highest used slot will *not* be reused (see remark in RequestSlot())
        /// </remarks>
        /// <exception cref="System.InvalidOperationException">
        /// There is no free slot.
        /// </exception>
        public byte RequestSlot()
        {
            byte idx = TryRequestSlot();
            if (idx != 0)
            {
                return idx;
            }
            throw new InvalidOperationException("all slots in use!");
        }

        public byte TryRequestSlot()
        {
            // Scans all 256 indices starting at m_NextIndex and wraps through Truncate, so every
            // free slot from 1 to 252 is found.
            for (int idx = 0; idx < 256; idx++)
            {
                byte i = Truncate(m_NextIndex + idx);
                if (i == 0) continue;
                // Indices above 0xfc are never handed out, which also keeps ErroneousSlot out of
                // the table.
                if (i > 0xfc) continue; // see comment below

                if (this[i] == false)
                {
                    this[i] = true;
                    m_NextIndex = i;
                    if (m_HighestUsedIndex < i)
                    {
                        m_HighestUsedIndex = i;
                    }
                    return i;
                }
            }
            // 0 means no free slot between 1 and 252.
            return 0;
        }

        /// <summary>
        /// Claims a RID data slot with a specific index that is already known.
        /// </summary>
        /// <remarks>
        /// Warning: if slotIndex is greater than the highest slot currently used, then subsequent available indices will be above slotIndex, i.e. these slots will then *not* be reused afterwards!
        /// This is intentional under the assumption that the precise slotIndex is deliberately meaningful (e.g. to be used in a dynamic query)
        /// </remarks>
        public bool RequestSlot(byte slotIndex)
        {
            if (this[slotIndex] == true)
            {
                return false;
            }
            // Same upper limit as TryRequestSlot; an index above 0xfc is refused even when its bit
            // is clear.
            if (slotIndex > 0xfc)
            {
                return false;
            }
            // Later requests start searching from this index.
            m_NextIndex = slotIndex;
            if (m_HighestUsedIndex < slotIndex)
            {
                m_HighestUsedIndex = m_NextIndex;
            }
            this[slotIndex] = true;
            return true;
        }

        public void ReleaseSlot(byte index)
        {
            // Slot 0 is permanently reserved and cannot be released.
            if (index == 0x00)
            {
                throw new ArgumentException("cannot release slot " + 0.ToString() + ".");
            }

            if (this[index] == false)
            {
                throw new InvalidOperationException("slot is not in use: " + index.ToString());
            }

            this[index] = false;
            if (index == m_HighestUsedIndex)
            {
                m_HighestUsedIndex--;
            }

            if (index == m_NextIndex)
            {
                m_NextIndex--;
            }
            return;
        }

        public override string ToString()
        {
            if (!HasSlots)
            {
                return EmptySlots;
            }

            StringBuilder sb = new StringBuilder();

            // Writes bytes up to the one holding the highest used slot, e.g. highest 9 gives (9 +
            // 8) / 8 = 2 bytes, which is 4 hex digits.
            int numberOfBytes = (m_HighestUsedIndex + 7 + 1) / 8;
            for (int i = 0; i < numberOfBytes; i++)
            {
                sb.Append(m_Slots[i].ToString("x2"));
            }

            return sb.ToString();
        }

        private static byte Truncate(int index)
        {
            // Wraps the sum into 0 to 255, e.g. 250 + 10 gives 4.
            return (byte)(index & 0xff);
        }
    }
}
