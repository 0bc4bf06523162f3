/*
 * Builds two checksums over a failsafe module's parameters and checks that the module model holds
 * no attributes beyond a known set. Each attribute is written as Name/value, the strings are
 * concatenated in list order, and the result is hashed with the shared Crc32 helper. The full
 * signature covers identity and addressing values plus the data-structure CRC. The delta signature
 * covers monitoring time, module CRC, passivation, channel masks and operator acknowledgement.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FModuleSignatureLogic
        : FModuleLogicBase, IFModuleSignatureLogic
    {
        /// <summary>
        /// The model whose ModuleInfo attribute names are checked against the known lists.
        /// </summary>
        private readonly IFModuleModel m_ModuleModel;

        // manage our own Signature attributes added to failsafeModuleModel
        // only including there knowledge about our own attribute is context completely dependent!
        private const string AttrModuleId = "ModuleId";
        private const string AttrModuleType = "ModuleType";
        private const string AttrLogicalAdr = "LogicalAdr";
        private const string AttrIDBNr = "IDBNr";
        private const string AttrFParVersionMode = "FParVersionMode";
        private const string AttrMonitoringTime = "MonitoringTime";
        private const string AttrModuleCRC = "ModuleCRC";
        private const string AttrChannelPassivation = "ChannelPassivation";
        private const string AttrChannelMaskIn = "ChannelMaskIn";
        private const string AttrChannelMaskOut = "ChannelMaskOut";
        private const string AttrUsesOperatorAck = "UsesOperatorAck";
        private const string AttrAutomaticNumber = "AutomaticNumber";
        private const string AttrChannelPassivationSupported = "ChannelPassivationSupported";
        private const string AttrFIOStructureDescCRC = "FIOStructureDescCRC";
        private const string AttrInputBaseAddress = "InputBaseAddress";
        private const string AttrOutputBaseAddress = "OutputBaseAddress";
        private const string AttrStoredNameStorage = "StoredNameStorage";

        public FModuleSignatureLogic(IFModule fModule, IFModuleModel moduleModel)
            : base(fModule)
        {
            if (moduleModel == null)
            {
                throw new ArgumentNullException(nameof(moduleModel));
            }
            m_ModuleModel = moduleModel;
        }

        /// <summary>
        /// Both signatures are filled before the attribute check, so callers get them even when
        /// false is returned. The result is true only when ModuleInfo is an IGenericAttributeSet
        /// with at least one name, and every name is in the full, delta or unused list. Any other
        /// name makes it false, including FIOStructureDescCRC, which is appended separately rather
        /// than listed.
        /// </summary>
        public bool CalculateSignatures(out string signatureDelta, out string signatureFull)
        {
            signatureDelta = string.Empty;
            signatureFull = string.Empty;
            var deltaSignatureAttributeList = new List<string> { AttrMonitoringTime, AttrModuleCRC, AttrChannelPassivation, AttrChannelMaskIn, AttrChannelMaskOut, AttrUsesOperatorAck};

            var fullSignatureAttributeList = new List<string> { AttrModuleId, AttrModuleType, AttrLogicalAdr, AttrIDBNr, AttrFParVersionMode};
            // Attributes in this list are tolerated in the model but contribute to neither
            // signature.
            var unusedAttributeList = new List<string> { AttrAutomaticNumber, AttrChannelPassivationSupported, AttrInputBaseAddress, AttrOutputBaseAddress, AttrStoredNameStorage};

            string fullSignatureAttributeStrings = GetSignatureString(fullSignatureAttributeList);
            // The data-structure CRC goes last in the full string, so the full signature changes
            // whenever the I/O layout description does.
            fullSignatureAttributeStrings += GetFIOStructureCRCSignature();
            // The CRC is cast to int, so the decimal text can be negative; invariant culture keeps
            // that text independent of the machine's locale.
            signatureFull = GetSignatureFromString(fullSignatureAttributeStrings).ToString(CultureInfo.InvariantCulture);

            string deltaSignatureAttributeStrings = GetSignatureString(deltaSignatureAttributeList);
            signatureDelta = GetSignatureFromString(deltaSignatureAttributeStrings).ToString(CultureInfo.InvariantCulture);

            var module = m_ModuleModel.ModuleInfo as IGenericAttributeSet;
            if (module == null || module.Names.Count == 0)
            {
                return false;
            }

            foreach (var name in module.Names)
            {
                if (!(
                         fullSignatureAttributeList.Contains(name)
                         || deltaSignatureAttributeList.Contains(name)
                         || unusedAttributeList.Contains(name)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Appends Name/value per attribute in list order, so reordering a list changes its
        /// signature. An attribute without a case clears everything appended so far; every name in
        /// the two signature lists has a case.
        /// </summary>
        private string GetSignatureString(List<string> attributeList)
        {
            var signatureData = new StringBuilder();
            foreach (var attribute in attributeList)
            {
                switch (attribute)
                {
                    case AttrModuleId:
                        signatureData.Append(CombineSignatureString(AttrModuleId, ModuleInformation.ModuleId));
                        break;
                    case AttrModuleType:
                        signatureData.Append(CombineSignatureString(AttrModuleType, ModuleInformation.ModuleType));
                        break;
                    case AttrLogicalAdr:
                        signatureData.Append(CombineSignatureString(AttrLogicalAdr, ModuleInformation.LogicalAdr));
                        break;
                    case AttrIDBNr:
                        signatureData.Append(CombineSignatureString(AttrIDBNr, FModule.IDBNr));
                        break;
                    case AttrFParVersionMode:
                        signatureData.Append(CombineSignatureString(AttrFParVersionMode, (int) ModuleInformation.FParVersionMode));
                        break;
                    case AttrMonitoringTime:
                        signatureData.Append(CombineSignatureString(AttrMonitoringTime, (int) ModuleInformation.MonitoringTime));
                        break;
                    case AttrModuleCRC:
                        signatureData.Append(CombineSignatureString(AttrModuleCRC, ModuleInformation.ModuleCRC));
                        break;
                    case AttrChannelPassivation:
                        signatureData.Append(CombineSignatureString(AttrChannelPassivation, ModuleInformation.ChannelPassivation));
                        break;
                    case AttrChannelMaskIn:
                        // The channel masks are cast to int first, so a mask with bit 31 set
                        // appears as a negative number in the string.
                        signatureData.Append(CombineSignatureString(AttrChannelMaskIn, (int) ModuleInformation.ChannelMaskIn));
                        break;
                    case AttrChannelMaskOut:
                        signatureData.Append(CombineSignatureString(AttrChannelMaskOut, (int) ModuleInformation.ChannelMaskOut));
                        break;
                    case AttrUsesOperatorAck:
                        signatureData.Append(CombineSignatureString(AttrUsesOperatorAck, ModuleInformation.UsesOperatorAck));
                        break;
                    default:
                        signatureData = new StringBuilder();
                        break;
                }
            }
            return signatureData.ToString();
        }

        private string GetFIOStructureCRCSignature()
        {
            return CombineSignatureString(AttrFIOStructureDescCRC, FModule.DataStructure.FIOStructureDescCRC);
        }

        private int GetSignatureFromString(string signatureString)
        {
            return (int) Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(signatureString.ToCharArray());
        }

        /// <summary>
        /// Example: prefix MonitoringTime with value 150 gives MonitoringTime/150.
        /// </summary>
        private string CombineSignatureString(string prefix, object suffix)
        {
            return string.Format("{0}/{1}", prefix, suffix);
        }
    }
}
