/*
 * Serializes fingerprint data into the destination XElement. The element is renamed
 * FailsafeFingerprints, and one FailsafeFingerprint child with Id and Data attributes is appended
 * per value. UDT data contributes a single compliance entry. Block data contributes seven entries,
 * plus a folder signatures entry for system info DB data. This is the shape that
 * XmlToFingerprintDataConverter parses back.
 */
using System;
using System.Xml.Linq;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    internal class FFingerprintToXmlConverter : IFFingerprintToXmlConverter
    {
        public void WriteFBlockOrUdtFingerprintDataToXml(IFFingerprintData fingerPrintData, XElement destination)
        {
            // Renaming keeps the element's existing attributes and children. Add appends, so
            // writing twice into the same element duplicates entries, and the reader then takes
            // the first match per Id.
            destination.Name = "FailsafeFingerprints";

            IFUdtFingerprintData udtFingerprintData = fingerPrintData as IFUdtFingerprintData;
            IFBlockFingerprintData fBlockFingerprintData;

            // The UDT interface is tested first, so an object implementing both interfaces is
            // written as UDT data.
            if (udtFingerprintData != null)
            {
                destination.Add(
                    WriteAttributesToFailsafeFingerprint(
                        udtFingerprintData.FCompliantAttributId,
                        udtFingerprintData.IsFCompliant));
            }

            else if ((fBlockFingerprintData = fingerPrintData as IFBlockFingerprintData) != null)
            {
                WriteFBlockFingerprintData(destination, fBlockFingerprintData);
            }

            else
            {
                // Any other IFFingerprintData implementation is rejected with a
                // TypeAccessException that names its runtime type.
                throw new TypeAccessException(String.Format("Receive unexpected Type {0}", fingerPrintData.GetType()));
            }
        }

        private void WriteFBlockFingerprintData(XElement destination, IFBlockFingerprintData fBlockFingerprintData)
        {
            destination.Add(
                WriteAttributesToFailsafeFingerprint(
                    fBlockFingerprintData.CrcAttributId,
                    fBlockFingerprintData.Crc));
            destination.Add(
                WriteAttributesToFailsafeFingerprint(
                    fBlockFingerprintData.FunctionalSignatureAttributId,
                    fBlockFingerprintData.FunctionalSignature));
            destination.Add(
                WriteAttributesToFailsafeFingerprint(
                    fBlockFingerprintData.BlockMainRoleAttributId,
                    fBlockFingerprintData.Role));
            destination.Add(
                WriteAttributesToFailsafeFingerprint(
                    fBlockFingerprintData.BlockOriginAttributId,
                    fBlockFingerprintData.Origin));
            destination.Add(
                WriteAttributesToFailsafeFingerprint(
                    fBlockFingerprintData.BlockGroupAttributId,
                    fBlockFingerprintData.Group));
            destination.Add(
                WriteAttributesToFailsafeFingerprint(
                    fBlockFingerprintData.BlockNameAttributId,
                    fBlockFingerprintData.BlockName));
            destination.Add(
                WriteAttributesToFailsafeFingerprint(
                    fBlockFingerprintData.BlockHasFailsafeIntentAttributId,
                    fBlockFingerprintData.BlockHasFailsafeIntent));
            // Only IFSysInfoDbFingerprintData adds the eighth entry. The reader treats
            // FolderSignatures as optional, so other blocks parse without it.
            var sfxBlock = fBlockFingerprintData as IFSysInfoDbFingerprintData;
            if (sfxBlock != null)
            {
                destination.Add(WriteAttributesToFailsafeFingerprint( sfxBlock.FolderSignaturesAttributeId, sfxBlock.FolderSignatures));
            }
        }

        /// <summary>
        /// XAttribute turns the value into text: a bool becomes "true" or "false", an enum its
        /// member name, and a uint such as 4294967295 the digits "4294967295". Boolean.Parse,
        /// Enum.TryParse and UInt32.Parse accept these forms when the values are read back.
        /// </summary>
        private XElement WriteAttributesToFailsafeFingerprint(string attributId, object data)
        {
            return new XElement("FailsafeFingerprint",
                new XAttribute("Id", attributId),
                new XAttribute("Data", data));
        }
    }
}
