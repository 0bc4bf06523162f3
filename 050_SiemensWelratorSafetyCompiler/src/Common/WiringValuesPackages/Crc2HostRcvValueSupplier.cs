/*
 * Computes the F_RIO_HostRcvCrc value from the module's initialized PDU. When F_CRC_Seed is 0, it
 * runs CRC24 over the PDU, seeded with the module CRC. Otherwise it runs CRC32 over the
 * byte-reversed PDU with start value 1. The uint result widens to a long that is never negative.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal class Crc2HostRcvValueSupplier : ModuleValueSupplierBase
    {
        private const uint crc2F_CRC_SeedModuleA = 1u;

        private readonly IPduCalculation m_PduCalculation;

        public Crc2HostRcvValueSupplier(IPduCalculation pduCalculation)
        {
            if (pduCalculation == null)
            {
                throw new ArgumentNullException("pduCalculation");
            }
            m_PduCalculation = pduCalculation;
        }

        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm => FailsafeLibraryPlusBlockParamType.F_RIO_HostRcvCrc;

        protected override long GetValue()
        {
            IFModule fModule = Module;
            byte[] pdu = m_PduCalculation.GetInitializedPduForCrc2CalcFor(fModule);

            return CalculateCrc2(pdu, fModule);
        }

        private uint CalculateCrc2(byte[] pdu, IFModule fModule)
        {
            uint crc2 = 0;

            // Any nonzero seed value takes the CRC32 branch.
            if (fModule.ModuleInformationExtension.F_CRC_Seed == 0)
            {
                // The module CRC is cast to uint so it can serve as the CRC24 start value.
                var moduleCRC = (uint)fModule.ModuleInformation.ModuleCRC;
                crc2 = Crc24.Calc(pdu, moduleCRC);
            }
            else
            {
                // Reverses the byte order. For example, {0x01, 0x02, 0x03} becomes {0x03, 0x02,
                // 0x01}. An empty PDU stays empty.
                var pduReversed = new byte[pdu.Length];
                for (int index = 0; index < pdu.Length; index++)
                {
                    pduReversed[pdu.Length - 1 - index] = pdu[index];
                }
                crc2 = Crc32.Calc(pduReversed, crc2F_CRC_SeedModuleA);
            }
            return crc2;
        }
    }
}
