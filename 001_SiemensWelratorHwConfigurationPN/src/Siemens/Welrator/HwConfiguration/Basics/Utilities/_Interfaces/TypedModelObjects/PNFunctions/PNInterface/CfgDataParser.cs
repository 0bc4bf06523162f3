using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface
{
    /// <summary>
    /// Reads the configuration data (the identifier bytes) of a PROFIBUS DP slave into one module per slot. Each
    /// module is a general identifier byte (bits 5-4 the direction: 01 input, 10 output, 11 both; bit 6 words; bit 7
    /// consistent over the whole length; bits 3-0 the length - 1) or a special identifier byte (bits 5-4 are 00;
    /// bits 7-6: 01 an input length byte follows, 10 an output length byte, 11 an output then an input length byte;
    /// bits 3-0 the number of manufacturer-specific bytes that follow). A length byte holds bit 7 consistency,
    /// bit 6 words and bits 5-0 the length - 1. The byte 0x00 is an empty slot.
    /// </summary>
    public class CfgDataParser : IEnumerable<CfgDataParserCfgDataModule>, IDisposable
    {
        private readonly List<CfgDataParserCfgDataModule> m_Modules = new List<CfgDataParserCfgDataModule>();

        /// <summary>Parses <paramref name="configData"/> from <paramref name="offset"/> on (e.g. 2 behind a two-byte length header).</summary>
        public CfgDataParser(byte[] configData, int offset)
        {
            int index = offset;
            while (configData != null && index < configData.Length)
            {
                m_Modules.Add(ReadModule(configData, ref index));
            }
        }

        public int Count => m_Modules.Count;

        public CfgDataParserCfgDataModule this[int index] => m_Modules[index];

        public IEnumerator<CfgDataParserCfgDataModule> GetEnumerator()
        {
            return m_Modules.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            m_Modules.Clear();
        }

        private static CfgDataParserCfgDataModule ReadModule(byte[] data, ref int index)
        {
            CfgDataParserCfgDataModule module = new CfgDataParserCfgDataModule();
            byte identifier = data[index++];
            int direction = (identifier >> 4) & 0x03;
            if (direction != 0)
            {
                // General identifier format: the same length for each direction it names.
                bool word = (identifier & 0x40) != 0;
                bool consistent = (identifier & 0x80) != 0;
                int length = (identifier & 0x0F) + 1;
                if ((direction & 0x01) != 0)
                {
                    module.SetInput(length, word, consistent);
                }
                if ((direction & 0x02) != 0)
                {
                    module.SetOutput(length, word, consistent);
                }
                return module;
            }

            // Special identifier format.
            int lengthBytes = (identifier >> 6) & 0x03;
            if ((lengthBytes & 0x02) != 0 && index < data.Length)
            {
                byte output = data[index++];
                module.SetOutput((output & 0x3F) + 1, (output & 0x40) != 0, (output & 0x80) != 0);
            }
            if ((lengthBytes & 0x01) != 0 && index < data.Length)
            {
                byte input = data[index++];
                module.SetInput((input & 0x3F) + 1, (input & 0x40) != 0, (input & 0x80) != 0);
            }
            int specificLength = Math.Min(identifier & 0x0F, data.Length - index);
            byte[] specific = new byte[specificLength];
            Array.Copy(data, index, specific, 0, specificLength);
            index += specificLength;
            module.SetUserSpecificData(specific);
            return module;
        }
    }
}
