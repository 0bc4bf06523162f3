using System.IO;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;


namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
    /// <summary>
    /// scope of this interface is to write and rewrite (update) the library
    /// functionalities
    /// </summary>
    internal interface IDriverBlocksBSignatureRepositoryUpdate: IDriverBlocksBSignatureRepositoryReader
    {
        /// <summary>
        /// Changes a value in memory; UpdateRepository stores the changes and reports the result as
        /// a bool.
        /// </summary>
        void UpdateBSignatureValue(int newValue, BSignatureData signatureData);
        bool UpdateRepository();

        /// <summary>
        /// Exposes the repository content as a stream.
        /// </summary>
        Stream GetStream();
    }
}
