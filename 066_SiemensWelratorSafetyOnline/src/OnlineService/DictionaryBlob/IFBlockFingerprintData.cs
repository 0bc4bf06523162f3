using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// This class is a representation of the fingerprint of a F-FB.
    /// </summary>
    internal interface IFBlockFingerprintData : IFFingerprintData
    {
        /// <summary>
        /// public id of the CRC attribute which is used in the declaration section of the online block
        /// </summary>
        string CrcAttributId { get; }

        /// <summary>
        /// Gets the crc conform to
        /// MSRQAPFD-I220542_Safety_System_Interface_for_S7_S7-1200_S7-1500.pdf Chapter 2.3
        /// </summary>
        uint Crc { get; }

        /// <summary>
        /// public id of the functionalSignature attribute which is used in the declaration section of the online block
        /// </summary>
        string FunctionalSignatureAttributId { get; }

        /// <summary>
        /// Gets the functionalSignature conform to
        /// MSRQAPFD-I220542_Safety_System_Interface_for_S7_S7-1200_S7-1500.pdf Chapter 2.4
        /// </summary>
        int FunctionalSignature { get; }

        /// <summary>
        /// public id of the BlockMainRole attribute
        /// </summary>
        string BlockMainRoleAttributId { get; }

        /// <summary>
        /// Gets the role of the fBlock conform to
        /// MSRQAPFD-I220542_Safety_System_Interface_for_S7_S7-1200_S7-1500.pdf Chapter 2.5.3.1
        /// </summary>
        FBlockExtensions.BlockMainRole Role { get; }


        /// <summary>
        /// public id of the BlockOrigin attribute
        /// </summary>
        string BlockOriginAttributId { get; }

        /// <summary>
        /// Gets the origin of the fBlock conform to
        /// MSRQAPFD-I220542_Safety_System_Interface_for_S7_S7-1200_S7-1500.pdf Chapter 2.5.3.2
        /// </summary>
        FBlockExtensions.BlockOrigin Origin { get; }

        /// <summary>
        /// public id of the BlockGroup attribute
        /// </summary>
        string BlockGroupAttributId { get; }

        /// <summary>
        /// Gets the group of the fBlock conform to
        /// MSRQAPFD-I220542_Safety_System_Interface_for_S7_S7-1200_S7-1500.pdf Chapter 2.5.3.3
        /// </summary>
        FBlockExtensions.BlockGroup Group { get; }

        /// <summary>
        /// public id of the BlockName attribute
        /// </summary>
        string BlockNameAttributId { get; }

        /// <summary>
        /// Gets the block name type of the fBlock conform to
        /// MSRQAPFD-I220542_Safety_System_Interface_for_S7_S7-1200_S7-1500.pdf Chapter 2.5.3.4
        /// </summary>
        FBlockExtensions.BlockName BlockName { get; }

        /// <summary>
        /// public id of the BlockHasFailsafeIntent attribute
        /// </summary>
        string BlockHasFailsafeIntentAttributId { get; }

        /// <summary>
        /// Gets a value indicating whether the fBlock is from type MC and has the failsafe intent.
        /// </summary>
        bool BlockHasFailsafeIntent { get; }
    }
}
