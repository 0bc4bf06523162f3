/*
 * Role over a CPU's password data: it reads and writes password attributes as byte arrays, reports
 * configuration state through boolean queries, and returns key bytes either by OmsKeyType or for
 * the CPU family. GenerateSalt returns nothing, and GetSaltValue returns the salt as bytes.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Logging;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    interface IProtectionPasswordRole
    {
        /// <summary>
        /// The result is an access code rather than a bool, so callers must inspect it to learn the
        /// outcome of the write.
        /// </summary>
        AttributeAccessCode.AccessCode SetPasswordAttribute(string attribute, byte[] passwordValue);
        CoreBlob PcIndent { get; }
        bool IsPasswordsInCompatibilityMode();
        bool IsNoPasswordsConfigured();
        bool IsPasswordDigestWithoutExtentionCapable();
        int GetAlgorithmVersion();
        byte[] GetCpuKey(OmsKeyType keyType);
        byte[] GetCpuFamilyKey();
        byte[] GetPasswordAttribute(string attributeName);
        void GenerateSalt();
        /// <summary>
        /// Byte array representation of Hex string
        /// </summary>
        byte[] GetSaltValue();
        void ResetAllAttributes(byte[] passwordValue);
        bool IsPasswordsEmpty();
        /// <summary>
        /// Unlike GetAlgorithmVersion, which takes no input, this takes the password buffer to read
        /// the version from.
        /// </summary>
        int GetPasswordAlgorithmVersion(byte[] passwordBuffer);
    }
}
