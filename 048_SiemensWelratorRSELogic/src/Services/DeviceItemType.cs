/*
 * Holds a device item type as a 64-bit flag word and exposes each kind as a test of one fixed bit
 * through IsBitSet. Only Headmodule can also be changed, through BitSet and BitReset. IsAnyTypeOf
 * compares two flag words, and ToString lists the set flags in a fixed order.
 */
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using System;

namespace Siemens.Welrator.RSE.Logic.Services
{
    internal class DeviceItemType : IRSEDeviceItemType
    {
        /// <summary>
        /// The raw flag word. It stays non-negative, because the constructor clamps negative input
        /// and afterwards only bit 11 is ever changed.
        /// </summary>
        private long m_dit;

        public DeviceItemType(long dit)
        {
            // A negative input has the sign bit set and becomes 0, an empty type with TypeIsValid
            // false. Without this, -1 would read as every flag set.
            if (dit < 0)
            {
                m_dit = 0;
            }
            else
            {
                m_dit = dit;
            }
        }


        public bool AddressContainer
        {
            get
            {
                return IsBitSet(8);
            }
        }

        public long AttributeValue
        {
            get
            {
               // Returns the current word, including any change made through the Headmodule
               // setter.
               return m_dit;
            }
        }

        public bool CP
        {
            get
            {
                return IsBitSet(5);
            }
        }

        public bool Cpu
        {
            get
            {
                return IsBitSet(3);
            }
        }

        public bool FM
        {
            get
            {
                return IsBitSet(4);
            }
        }

        public bool Headmodule
        {
            get
            {
                return IsBitSet(11);
            }
            set
            {
                // Setting true ORs in bit 11 (value 2048), and false clears it; all other bits are
                // kept.
                if(value)
                {
                    BitSet(11);
                }
                else
                {
                    BitReset(11);
                }
            }
        }

        public bool IM
        {
            get
            {
                return IsBitSet(7);
            }
        }        

        public bool IOControllerDevice
        {
            get
            {
                return IsBitSet(16);
            }
        }

        public bool InterfaceSubmodule
        {
            get
            {
                return IsBitSet(13);
            }
        }

        public bool IsAnyTypeOf(IRSEDeviceItemType types)
        {
            // The argument is cast to DeviceItemType, so any other IRSEDeviceItemType
            // implementation throws InvalidCastException. For example, a word of 8 (Cpu) and a
            // mask of 24 (Cpu and FM) give 24 & 8 = 8, which is nonzero, so the result is true.
            return ((long)(DeviceItemType)types & m_dit) != 0;
        }

        public static explicit operator long(DeviceItemType deviceItemType)
        {
            return deviceItemType.AttributeValue;
        }

        /// <summary>
        /// C# masks a long's shift count to its low 6 bits, so bitNumber 64 tests bit 0. For
        /// example, bitNumber 3 gives num 8, and a word of 12 gives 12 &amp; 8 = 8, so the result
        /// is true.
        /// </summary>
        public bool IsBitSet(int bitNumber)
        {
            Int64 num = 1;
            num <<= bitNumber;
            // With a one-bit mask, equality with num means the same as nonzero.
            if((num & m_dit) == num)
                return true;
            else
                return false;
        }

        private void BitSet(int bitNumber)
        {
            Int64 num = 1;
            num <<= bitNumber;
            m_dit |= num;
        }

        private void BitReset(int bitNumber)
        {
            Int64 num = 1;
            num <<= bitNumber;
            // ~num is all ones except the chosen bit; for bit 11 that clears only 2048.
            m_dit &= ~num;
        }

        public bool Master
        {
            get
            {
                return IsBitSet(9);
            }
        }

        public bool DnnModule
        {
            get
            {
                return IsBitSet(1);
            }
        }

        public bool PS
        {
            get
            {
                return IsBitSet(6);
            }
        }

        public bool Port
        {
            get
            {
                return IsBitSet(14);
            }
        }

        public bool Rack
        {
            get
            {
                return IsBitSet(0);
            }
        }

        public bool SubSubmodule
        {
            get
            {
                return IsBitSet(19);
            }
        }

        public bool Submodule
        {
            get
            {
                return IsBitSet(2);
            }
        }

        public bool TypeIsValid
        {
            get
            {
                // Any positive word counts as valid, but 0, including a clamped negative input,
                // does not.
                return m_dit > 0;
            }
        }

        public bool Virtual
        {
            get
            {
                return IsBitSet(18);
            }
        }

        public bool VirtualSlave
        {
            get
            {
                return IsBitSet(12);
            }
        }

        /// <summary>
        /// Each label is followed by ", ", so the result keeps a trailing separator, and a zero
        /// word gives an empty string. AddressContainer and Virtual are not listed. For example, a
        /// word of 9 (bits 0 and 3) gives "Rack, CPU, ".
        /// </summary>
        public override string ToString()
        {
            string dit = string.Empty;
            if (this.Rack)
            {
                dit += "Rack, ";
            }
            if (this.DnnModule)
            {
                // Bit 1, read through the DnnModule property, is printed as "Module".
                dit += "Module, ";
            }
            if (this.Submodule)
            {
                dit += "Submodule, ";
            }
            if (this.SubSubmodule)
            {
                dit += "SubSubmodule, ";
            }
            if (this.Cpu)
            {
                dit += "CPU, ";
            }
            if (this.FM)
            {
                dit += "FM, ";
            }
            if (this.CP)
            {
                dit += "CP, ";
            }
            if (this.PS)
            {
                dit += "PS, ";
            }
            if (this.IM)
            {
                dit += "IM, ";
            }
            if (this.Master)
            {
                dit += "Master, ";
            }
            if (this.Headmodule)
            {
                dit += "Headmodule, ";
            }
            if (this.VirtualSlave)
            {
                dit += "VirtualSlave, ";
            }
            if (this.InterfaceSubmodule)
            {
                dit += "InterfaceSubmodule, ";
            }
            if (this.Port)
            {
                dit += "Port, ";
            }
            if (this.IOControllerDevice)
            {
                dit += "IOController, ";
            }
            return dit;
        }
    }
}
