/*
 * Computes a CRC32 over a zero-filled buffer whose length comes from the consumer's safety data
 * UDT members plus a fixed 21 bytes.
 */
using System;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    internal class ConsumerCrcIntializer
    {
        IFOpcUaConsumer m_Consumer;

        public ConsumerCrcIntializer(IFOpcUaConsumer consumer)
        {
            m_Consumer = consumer;
        }

        public UInt32 Calculate()
        {
            var buffer = new byte[GetArraylength()];

            return Siemens.Welrator.Safety.OpcUa.Base.FOpcUaCrcCalculator.CRC32_Forward(buffer);
        }

        private UInt32 GetArraylength()
        {
            // A 1-bit member counts as one byte, and any other member counts as its bit size
            // divided by 8. For example, two 1-bit members and one 16-bit member give 1+1+2=4,
            // then 4+21=25 bytes.
            UInt32 arrayLength = 0;

            foreach (var child in m_Consumer.SafetyDataUdt.TypeInterface.Children)
            {
                uint dataMemberBitSize = child.TypeData.BitSize;
                if (dataMemberBitSize == 1)
                {
                    arrayLength++;
                }
                else
                {
                    arrayLength += (dataMemberBitSize / 8);
                }
            }

            arrayLength += 21;

            return arrayLength;
        }
    }
}
