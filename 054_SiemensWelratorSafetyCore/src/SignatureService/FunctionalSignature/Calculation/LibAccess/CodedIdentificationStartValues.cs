/*
 * Computes per-module start values for coded identification by chaining the module's four I/O
 * boundary addresses through Crc32.Calc, then reducing and doubling the result into a nonzero
 * value. It also exposes a fixed send-part offset and a seed chosen by the FCrcSeedSupported flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal class CodedIdentificationStartValues : ICodedIdentificationStartValues
    {
        private const uint CrcSeedSupportedActive = 223;
        private const uint CrcSeedSupportedInActive = 0;
        private const uint Multiplicator = 2;
        private const int OffsetForInOutSendPartConstant = 18;
        private const uint CrcCrop = 0xffffff;

        public uint CalculateStartValue(IDiverseFModule module)
        {
            // % and * evaluate left to right, so the raw CRC is reduced modulo 0xffffff before
            // doubling, capping the result at 0x1fffffc without uint overflow.
            var initialValue = CalcCulateStartValue(module) % CrcCrop * Multiplicator;
            // A raw value that is a multiple of 0xffffff, such as 0xffffff itself, reduces to 0
            // and is replaced by 1.
            if (initialValue == 0)
            {
                return 1;
            }

            return initialValue;
        }

        private static uint CalcCulateStartValue(IDiverseFModule module)
        {
            List<uint> addresses = new List<uint>(4);
            addresses.Add(module.InputStartAddress);
            addresses.Add(module.InputEndAddress);
            addresses.Add(module.OutputStartAddress);
            addresses.Add(module.OutputEndAddress);
            return CalculateRawWithExplicitStartValue(addresses);
        }

        private static uint CalculateRawWithExplicitStartValue(IEnumerable<uint> addresses)
        {
            // The input start address is the CRC seed; input end, output start and output end
            // follow in that order as four bytes each, so reordering changes the result.
            uint val = addresses.ElementAt(0);
            foreach (uint x in addresses.Skip(1))
            {
                val = Crc32.Calc(BitConverter.GetBytes(x), val);
            }

            return val;
        }

        /// <summary>
        /// Calculates the offset for in out send part.
        /// </summary>
        public uint OffsetForInOutSendPart => OffsetForInOutSendPartConstant;

        public uint GetCrcSeedSupportedValue(IDiverseFModule module)
        {
            if (!module.FCrcSeedSupported)
            {
                return CrcSeedSupportedInActive;
            }

            return CrcSeedSupportedActive;
        }
    }
}
