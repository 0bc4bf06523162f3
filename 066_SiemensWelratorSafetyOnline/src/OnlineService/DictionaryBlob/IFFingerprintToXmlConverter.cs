using System.Xml.Linq;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// The interface of the fingerprint to XML converter
    /// </summary>
    internal interface IFFingerprintToXmlConverter
    {
        /// <summary>
        /// Writes the fingerprint data corresponding to a F-Block or F-Udt inside the specified <see cref="XElement"/>
        /// </summary>
        /// <param name="fingerPrintData">The F-Block or F-Udt fingerprint data.</param>
        /// <param name="destination">The element where the fingerprint data should be written to</param>
        void WriteFBlockOrUdtFingerprintDataToXml(IFFingerprintData fingerPrintData, XElement destination);
    }
}
