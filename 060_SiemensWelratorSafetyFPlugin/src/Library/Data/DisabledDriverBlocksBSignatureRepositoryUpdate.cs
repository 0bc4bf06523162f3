/*
 * A read-only variant of the signature repository update. It reads the driver-block XML through
 * the base reader and accepts an update only when the new value equals the stored one, throwing
 * otherwise. It never writes, so UpdateRepository always reports false, and GetStream hands back
 * the base class file stream.
 */
#region

using System;
using System.IO;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
    /// <summary>
    /// Represents the repository reader.
    /// </summary>
    internal class DisabledDriverBlocksBSignatureRepositoryUpdate : DriverBlocksBSignatureRepositoryReader,
        IDriverBlocksBSignatureRepositoryUpdate
    {
        public DisabledDriverBlocksBSignatureRepositoryUpdate() :
            base("data\\S7FP\\BusinessLogic\\CodedProtection", "DriverBlocksBSignatureRepository.xml")
        {
        }

        #region Implement IDriverBlocksBSignatureRepositoryUpdate

        public void UpdateBSignatureValue(int newValue, BSignatureData signatureData)
        {
            if (signatureData.Value != newValue)
            {
                throw new InvalidOperationException(string.Format(
                    "Signature value {0} for {1} must not be different to stored value {2} for DisabledDriverBlocksBSignatureRepositoryUpdate.",
                    newValue, signatureData.VariableName, signatureData.Value));
            }
        }

        public bool UpdateRepository()
        {
            return false;
        }

        public Stream GetStream()
        {
            return GetFileStream();
        }
        #endregion
    }
}
