// Stands in for the host framework's Siemens.Automation.Signing class SignatureCheck, as the PLC languages name it.
// The stand-in holds no certificate to verify a signature with, so it finds no signature valid.
namespace Siemens.Automation.Signing
{
    public class SignatureCheck
    {
        private byte[] m_Signature;

        /// <summary>Takes the signature to check.</summary>
        public void Load(byte[] signature)
        {
            m_Signature = signature;
        }

        /// <summary>Whether the loaded signature verifies; never here.</summary>
        public bool IsValid()
        {
            return false;
        }

        /// <summary>The signed content of a valid signature; none here.</summary>
        public byte[] GetContent()
        {
            return new byte[0];
        }
    }
}
