using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// This class is able to store additional information to the crc and functional signature which are used in the base class.
    /// </summary>
    internal class FSysInfoDbFingerprintData : FBlockFingerprintData, IFSysInfoDbFingerprintData
    {
        /// <summary>
        /// public id of the folder signature attribute which is used in the declaration section of the online block
        /// </summary>
        public string FolderSignaturesAttributeId
        {
            // The id is a fixed constant, so every SysInfoDb fingerprint names the same attribute
            // no matter what signatures it carries.
            get { return FingerprintConstants.FolderSignaturesAttributeName; }
        }

        /// <summary>
        /// Gets the folder signatures which contain all signatures of existing plc blocks
        /// </summary>
        public string FolderSignatures { get; }

        /// <summary>
        /// Creates a new instance of a <see cref="FSysInfoDbFingerprintData"/>
        /// </summary>
        /// <param name="crc">Value of the crc source.</param>
        /// <param name="functionalSignature">The functional signature of the corresponding block.</param>
        /// <param name="blockIdentity">The identity of the fingerprint's plc block.</param>
        /// <param name="hasFailsafeIntent">The information about the intent of a F-functionality inside an MC block.</param>
        /// <param name="folderSignatures">The folders signatures which will be used to store the CRCs of all online plc blocks.</param>
        public FSysInfoDbFingerprintData(
            uint crc,
            int functionalSignature,
            FBlockExtensions.FBlockIdentity blockIdentity,
            bool hasFailsafeIntent,
            string folderSignatures)
            : base(crc, functionalSignature, blockIdentity, hasFailsafeIntent)
        {
            // The string is stored as given, with no check. It is later read as JSON into a Group
            // when written to an online block, so a malformed value fails there and not here.
            FolderSignatures = folderSignatures;
        }

        /// <summary>
        /// Creates a new instance of a <see cref="FSysInfoDbFingerprintData"/>
        /// </summary>
        /// <remarks> This c'tor is used to create a fingerprint for the offline SysInfoDb. <br/>
        /// Because the CRC of the FailsafeSystemData is changed in OMS-Runtime when initializing the folder of the SysInfoDb is filled with some dummy signatures  
        /// and the CRC of the FailsafeSystemData is set to "0". After setting the dummy signatures, it is not possible to change the signatures in the SysInfoDb.
        /// Therefore the functionalSignature of the SysInfoDb is never calculated and the functionalSignature is set to "0".
        /// </remarks>
        /// <param name="crc">Value of the crc source.</param>
        /// <param name="blockIdentity">The identity of the fingerprint's plc block.</param>
        /// <param name="hasFailsafeIntent">The information about the intent of a F-functionality inside an MC block.</param>
        /// <param name="folderSignatures">The folders signatures which will be used to store the CRCs of all online plc blocks.</param>
        public FSysInfoDbFingerprintData(
            uint crc,
            FBlockExtensions.FBlockIdentity blockIdentity,
            bool hasFailsafeIntent,
            string folderSignatures)
            : base(crc, 0, blockIdentity, hasFailsafeIntent)
        {
            // The functional signature is always passed to the base as 0. The offline SysInfoDb's
            // signatures are fixed once its dummy values are set, so no real signature is ever
            // calculated for it.
            FolderSignatures = folderSignatures;
        }
    }
}
