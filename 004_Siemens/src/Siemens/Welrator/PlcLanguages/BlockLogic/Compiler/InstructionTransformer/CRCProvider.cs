/*
 * Turns an id into a 32-bit checksum: an injected function supplies the id's 64-bit signature, and
 * its bytes are fed one by one into a CRC32 accumulator seeded with 0.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer
{
    using System;
    using System.Linq;

    using Siemens.Welrator.Lang.Compiler.DOLInternal;

    using static System.BitConverter;

    internal class CRCProvider : ICRCProvider
    {
        private readonly Func<uint, ulong> m_SignatureProvider;

        public CRCProvider(Func<uint, ulong> signatureProvider)
        {
            if (signatureProvider == null)
            {
                throw new ArgumentNullException("signatureProvider");
            }
            m_SignatureProvider = signatureProvider;
        }

        public uint GetCRC(uint id)
        {
            var stPsSignature = m_SignatureProvider(id);

            // On a little-endian host, 0x0102030405060708 becomes the bytes 01 to 08 in that
            // order, so the high byte is hashed first.
            var bytes = GetBytes(stPsSignature).Reverse();
            var crc32 = new CRC32(0u);
            foreach (var b in bytes)
            {
                crc32.add(b);
            }
            return crc32.crc32;
        }
    }
}
