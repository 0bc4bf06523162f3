using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// Public interface to the converter used internally to differ between read/write actions for destinations.
    /// </summary>
    internal interface IXmlToFingerprintDataConverter
    {
        /// <summary>
        /// Returns a boolean indicating whether the fBlock fingerprint is a fbd block or not
        /// </summary>
        bool IsFBlock { get; }

        /// <summary>
        /// Returns a boolean indicating whether the fBlock fingerprint is a udt
        /// </summary>
        bool IsFudt { get; }

        /// <summary>
        /// Returns the boolean value which indicates if the FUdt is failsafe compliant
        /// </summary>
        bool GetFCompliantFromXml();

        /// <summary>
        /// Returns the crc value as uint containing all data wrongly converted into uint. (no parsing or other methods)<br/>
        /// This can values which cannot be stored into the uint , e.g. negative values <br/>
        /// MSRQAPFD-I220542_Safety_System_Interface_for_S7_S7-1200_S7-1500.pdf Chapter 2.3 define the crc conversion. Example: (5 = 5, -5 = 0xFFFFFFFB)<br />
        /// When converting a wrong value from XML the code must handle all negative values independent of the length
        /// </summary>
        uint GetBlockCrcFromXml();

        /// <summary>
        /// Returns the functional signature value as int containing all data wrongly converted into uint. (no parsing or other methods)<br/>
        /// This can values which cannot be stored into the int , e.g. overflow <br/>
        /// MSRQAPFD-I220542_Safety_System_Interface_for_S7_S7-1200_S7-1500.pdf Chapter 2.4 define the functional signature conversion.<br/>
        /// When converting a wrong value from XML the code must handle all negative values independent of the length
        /// </summary>
        int GetFunctionalSignatureFromXml();

        /// <summary>
        /// Returns a boolean indicating whether the fBlock is a MC block with the intent of F-logic or not
        /// </summary>
        bool BlockHasFailsafeIntent { get; }

        /// <summary>
        /// Returns the folder signature value as string containing the complete folder signature information in json-format
        /// </summary>
        string GetGroupSignatureFromXml();

        /// <summary>
        /// Returns a boolean whether the block is identifiable
        /// </summary>
        bool IsBlockIdentifiable(out FBlockExtensions.BlockMainRole role, out FBlockExtensions.BlockOrigin origin, out FBlockExtensions.BlockGroup group, out FBlockExtensions.BlockName name);
    }
}
