/*
 * Computes the correction value for the CrcCorrection algorithm. It builds a four-byte word from
 * the CrcCorrection optional parameter, the member's B-signature and two fixed constants, then
 * takes its CRC with Crc16.Calc_4EAB. CalculateCorrValue combines that CRC with the low 16 bits of
 * the same parameter. The B-signature comes from a compile-interface member of the instance DB's
 * function block, so the base class's GetFunctionBlock and identifier-mapping factory must both be
 * usable.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages
{
    internal class CrcCorrectionValueSupply : CrcCorrectionValueSupplyBase
    {
        private const int PS1e = 15525;
        private const int PS2e = 23235;

        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm
        {
            get { return FailsafeLibraryPlusBlockParamType.CrcCorrection; }
        }

        public CrcCorrectionValueSupply(IIdentifierMappingFactory identifierMappingFactory, IPlainTree plainTree)
            : base(identifierMappingFactory, plainTree)
        {
        }

        protected override long GetValue()
        {
            return CalculateCorrValue(Crc16.Calc_4EAB(GetCorrectionValue(), 0), (ushort)DpDpId);
        }

        private byte[] GetCorrectionValue()
        {
            var corr = new byte[4];
            // The arithmetic is done in int after DpDpId is truncated to its low 16 bits as a
            // signed short, so a parameter of 0x18000 contributes -32768.
            var setset = ((short)DpDpId - PlcSimModeBSignature) + PS1e - PS2e;
            // Bytes are stored most significant first. For example, setset 0x00012345 gives 00 01
            // 23 45, and a small negative result such as -2 gives FF FF FF FE.
            corr[0] = (byte)((int)setset >> 24);
            corr[1] = (byte)((int)setset >> 16);
            corr[2] = (byte)((int)setset >> 8);
            corr[3] = (byte)((int)setset >> 0);
            return corr;
        }

        private long CalculateCorrValue(ushort crc0, ushort crcSoll)
        {
            // Starts from the XOR of the computed CRC and the target value, then runs 32
            // right-shift steps. Whenever the low bit was set, a step XORs in 0x4EAB first and
            // sets bit 15 after the shift. For example, a start of 1 becomes 0xA755 after the
            // first step. The result stays within 16 bits because each step shifts right before
            // setting bit 15.
            var crc = (int)crc0 ^ (int)crcSoll;
            for (var i = 0x20; i > 0; --i)
            {
                var vorz = 0;
                if ((crc & 0x0001) == 0x0001)
                {
                    crc ^= 0x4EAB;
                    vorz = 0x8000;
                }
                crc = (crc >> 1) & 0x7fffffff;
                crc |= vorz;
            }
            return crc;
        }

        /// <summary>
        /// Read from the CrcCorrection optional parameter, not from a parameter of its own name.
        /// </summary>
        private int DpDpId
        {
            get
            {
                var parameter = OptionalParameterType.CrcCorrection;
                return (int)this.GetValueFromOptionalParameter(parameter);
            }
        }

        private short PlcSimModeBSignature
        {
            get
            {
                // Single throws unless the source has exactly one BSignatureValue attribute. That
                // attribute's value names the compile-interface member whose standard B-signature
                // mapping is fetched or created.
                var algorithmAttribute = this.MemberSupply.Source.AlgorithmAttributes.Single(t => (AlgorithmAttributeType.BSignatureValue == t.Type));
                var member = GetFunctionBlock().CompileInterface.GetCompileInterfaceMember(algorithmAttribute.Value);
                var bSignature = m_IdentifierMappingFactory.CreateBSignatureMapping(member, FailsafeFixedBSignatureType.Standard).GetOrCreateBSignature();
                return (short)bSignature.BSignatureValue;
            }
        }
    }
}
