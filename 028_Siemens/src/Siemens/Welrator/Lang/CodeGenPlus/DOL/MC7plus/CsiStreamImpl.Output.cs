namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    using System.IO;

    // The rest of CsiStreamImpl: it writes through its native encoder, which hands the encoded bytes
    // back to WriteOutput.
    unsafe internal partial class CsiStreamImpl
    {
        public CsiStreamImpl(Stream output, CsiKeyId publicId, CsiKeyId targetId, int csiMode, byte[] mac)
        {
            m_Output = output;
            m_Tag = (TagUm*)Module1.@new(16ul);
            try {
                m_Encoder = Module1.NewCsiEncoder(publicId, targetId, csiMode, mac, m_Tag);
            }
            catch {
                ReleaseNativeObjects();
                throw;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            fixed (byte* p = buffer) {
                Module1.EncodeCsi(m_Encoder, p + offset, (uint) count, WriteOutput);
            }
        }

        public override void Flush()
        {
            m_Output?.Flush();
        }
    }
}
