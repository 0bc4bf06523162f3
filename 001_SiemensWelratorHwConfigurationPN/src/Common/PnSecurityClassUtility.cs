/*
 * Builds the ARAlgorithmInfo data record for a head module from its PROFINET security attributes.
 * GetARAlgorithmInfoData reads the selected security class and picks one class-specific filler for
 * the RTC, RTA and RPC algorithm slots. It then applies a common filler for the derivation,
 * agreement and signature slots and serializes the struct. Each slot pairs a fixed usage tag byte
 * with an algorithm code from one of the Map functions, which turn unknown attribute values into
 * -1. The class holds no mutable state, only the usage constants.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    internal static class PnSecurityClassUtility
    {
        /// <summary>
        /// Usage tags written into each slot's *AlgorithmUsage field. Values 1 and 2 mark a
        /// protection slot as auth-only or auth-with-encryption, and 3 to 5 mark the derivation,
        /// agreement and signature slots.
        /// </summary>
        private static readonly byte s_AuthOnly = 1;
        private static readonly byte s_AauthEnc = 2;
        private static readonly byte s_DerivationUsage = 3;
        private static readonly byte s_AgreementUsage = 4;
        private static readonly byte s_SignatureUsage = 5;

        /// <summary>
        /// Returns null when the class parses but has no filler. Returns the serialized default
        /// struct, with no slots set, when the class does not parse at all.
        /// </summary>
        internal static byte[] GetARAlgorithmInfoData(IConfigBase headModule)
        {
            ARAlgorithmInfoDataRecordStruct arAlgorithmInfoData = new ARAlgorithmInfoDataRecordStruct();

            SecurityClass selectedSecurityClass;
            // The struct is a value type passed by ref, so each filler writes into this same local
            // before serialization.
            bool parseResult = CheckSelectedSecurityClass(headModule, out selectedSecurityClass);
            if (parseResult)
            {
                switch (selectedSecurityClass)
                {
                    case SecurityClass.SecurityClass2:
                        SetSecurityClass2ArAlgorithmInfoData(ref arAlgorithmInfoData, headModule);
                        break;
                    case SecurityClass.SecurityClass3:
                        SetSecurityClass3ArAlgorithmInfoData(ref arAlgorithmInfoData, headModule);
                        break;
                    case SecurityClass.UserDefined:
                        SetSecurityClassUserDefinedArAlgorithmInfoData(ref arAlgorithmInfoData, headModule);
                        break;
                    // This covers classes without a filler and any numeric value that
                    // Enum.TryParse accepted but the enum does not name.
                    default:
                        return null;
                }

                // This runs only after a class-specific filler has succeeded. The derivation,
                // agreement and signature slots are therefore filled for classes 2, 3 and
                // user-defined alike.
                SetArAlgorithmInfoData(ref arAlgorithmInfoData, headModule);
            }

            return arAlgorithmInfoData.ToByteArray;
        }

        /// <summary>
        /// The attribute is read as UInt32 and then turned into its decimal string. Enum.TryParse
        /// therefore matches on the numeric value, not on a member name.
        /// </summary>
        private static bool CheckSelectedSecurityClass(IConfigBase headModule, out SecurityClass selectedSecurityClass)
        {
            SecurityClass securityclass;
            string attributeValue = Convert.ToString(headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("SelectedPnSecurityClass"));

            // Enum.TryParse succeeds for any integer string, even one that matches no defined
            // member, so success alone does not guarantee a case in the caller's switch.
            bool success = Enum.TryParse(attributeValue, out securityclass);
            selectedSecurityClass = securityclass;
            return success;
        }

        /// <summary>
        /// Fills all three protection slots with the auth-only tag. The algorithm for each slot
        /// comes from its *AuthOnly attribute.
        /// </summary>
        private static void SetSecurityClass2ArAlgorithmInfoData(ref ARAlgorithmInfoDataRecordStruct arAlgorithmInfoData, IConfigBase headModule)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            arAlgorithmInfoData.RTCAlgorithmUsage = s_AuthOnly;
            int attributeValue = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecStreamProtectionAuthOnly", accessCode);
            arAlgorithmInfoData.RTCAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValue));

            arAlgorithmInfoData.RTAAlgorithmUsage = s_AuthOnly;
            // Each read after the first passes accessCode.GetNew() rather than the original
            // accessCode instance.
            attributeValue = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecAlarmProtectionAuthOnly", accessCode.GetNew());
            arAlgorithmInfoData.RTAAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValue));

            arAlgorithmInfoData.RPCAlgorithmUsage = s_AuthOnly;
            attributeValue = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecConnectionManagementProtectionAuthOnly", accessCode.GetNew());
            arAlgorithmInfoData.RPCAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValue));
        }

        /// <summary>
        /// Same layout as the class-2 filler, but every slot is tagged auth-with-encryption and
        /// reads the *AuthEnc attributes.
        /// </summary>
        private static void SetSecurityClass3ArAlgorithmInfoData(ref ARAlgorithmInfoDataRecordStruct arAlgorithmInfoData, IConfigBase headModule)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            arAlgorithmInfoData.RTCAlgorithmUsage = s_AauthEnc;
            int attributeValue = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecStreamProtectionAuthEnc", accessCode);
            arAlgorithmInfoData.RTCAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValue));

            arAlgorithmInfoData.RTAAlgorithmUsage = s_AauthEnc;
            attributeValue = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecAlarmProtectionAuthEnc", accessCode.GetNew());
            arAlgorithmInfoData.RTAAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValue));

            arAlgorithmInfoData.RPCAlgorithmUsage = s_AauthEnc;
            attributeValue = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecConnectionManagementProtectionAuthEnc", accessCode.GetNew());
            arAlgorithmInfoData.RPCAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValue));
        }

        /// <summary>
        /// Decides each slot separately from its own protection-mode attribute. For example,
        /// PnProtectionModeIoDataExc = 3 tags RTC as auth-with-encryption and reads
        /// PnSecStreamProtectionAuthEnc. A mode other than 2 or 3 leaves that slot's usage and
        /// algorithm at the struct's default values.
        /// </summary>
        private static void SetSecurityClassUserDefinedArAlgorithmInfoData(ref ARAlgorithmInfoDataRecordStruct arAlgorithmInfoData, IConfigBase headModule)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            uint attributeValue;
            int attributeValueInt;

            attributeValue = headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnProtectionModeIoDataExc");
            // A mode of 2 selects the auth-only attribute and a mode of 3 selects the
            // auth-with-encryption attribute, matching the class-2 and class-3 fillers.
            if (attributeValue == (UInt32)2)
            {
                arAlgorithmInfoData.RTCAlgorithmUsage = s_AuthOnly;
                attributeValueInt = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecStreamProtectionAuthOnly", accessCode);
                arAlgorithmInfoData.RTCAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValueInt));
            }
            else if (attributeValue == (UInt32)3)
            {
                arAlgorithmInfoData.RTCAlgorithmUsage = s_AauthEnc;
                attributeValueInt = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecStreamProtectionAuthEnc", accessCode);
                arAlgorithmInfoData.RTCAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValueInt));
            }

            // The RTA slot follows the same 2/3 rule, driven by the alarm mode attribute.
            attributeValue = headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnProtectionModeAlarmExc");
            if (attributeValue == (UInt32)2)
            {
                arAlgorithmInfoData.RTAAlgorithmUsage = s_AuthOnly;
                attributeValueInt = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecAlarmProtectionAuthOnly", accessCode);
                arAlgorithmInfoData.RTAAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValueInt));
            }
            else if (attributeValue == (UInt32)3)
            {
                arAlgorithmInfoData.RTAAlgorithmUsage = s_AauthEnc;
                attributeValueInt = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecAlarmProtectionAuthEnc", accessCode);
                arAlgorithmInfoData.RTAAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValueInt));
            }

            // The RPC slot follows the same 2/3 rule, driven by the record mode attribute and the
            // connection-management attributes.
            attributeValue = headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnProtectionModeRecordExc");
            if (attributeValue == (UInt32)2)
            {
                arAlgorithmInfoData.RPCAlgorithmUsage = s_AuthOnly;
                attributeValueInt = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecConnectionManagementProtectionAuthOnly", accessCode);
                arAlgorithmInfoData.RPCAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValueInt));
            }
            else if (attributeValue == (UInt32)3)
            {
                arAlgorithmInfoData.RPCAlgorithmUsage = s_AauthEnc;
                attributeValueInt = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecConnectionManagementProtectionAuthEnc", accessCode);
                arAlgorithmInfoData.RPCAlgorithm = Convert.ToInt32(MapProtectionAlgorithmValueToAsomValue(attributeValueInt));
            }
        }

        /// <summary>
        /// All three reads here use the same accessCode instance. Each slot gets a fixed usage tag,
        /// 3, 4 or 5, and an algorithm code from its own Map function.
        /// </summary>
        private static void SetArAlgorithmInfoData(ref ARAlgorithmInfoDataRecordStruct arAlgorithmInfoData, IConfigBase headModule)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            arAlgorithmInfoData.DerivationAlgorithmUsage = s_DerivationUsage;
            int attributeValue = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecKeyDerivation", accessCode);
            arAlgorithmInfoData.DerivationAlgorithm = Convert.ToInt32(MapKeyDerivationValueToAsomValue(attributeValue));

            arAlgorithmInfoData.AgreementAlgorithmUsage = s_AgreementUsage;
            attributeValue = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecKeyAgreement", accessCode);
            arAlgorithmInfoData.AgreementAlgorithm = Convert.ToInt32(MapKeyAgreementValueToAsomValue(attributeValue));

            arAlgorithmInfoData.SignatureAlgorithmUsage = s_SignatureUsage;
            attributeValue = (int)headModule.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnSecDigitalSignature", accessCode);
            arAlgorithmInfoData.SignatureAlgorithm = Convert.ToInt32(MapDigitalSignatureValueToAsomValue(attributeValue));
        }

        /// <summary>
        /// Maps the configured value to the record's integer algorithm code. For example, 2 yields
        /// GMAC_AES_128.
        /// </summary>
        private static AuthnXXX MapProtectionAlgorithmValueToAsomValue(int attributeValue)
        {
            switch (attributeValue)
            {
                case 1:
                    return AuthnXXX.Hmac_SHA256_128;
                case 2:
                    return AuthnXXX.GMAC_AES_128;
                case 3:
                    return AuthnXXX.CMAC_AES_128;
                // Any value other than 1 to 3 becomes -1 once Convert.ToInt32 is applied in the
                // caller, so the record carries -1 rather than throwing. A UInt32 above
                // int.MaxValue that was cast to a negative int also lands here.
                default:
                    return (AuthnXXX)(-1);
            }
        }

        /// <summary>
        /// Only 1 is recognized, and every other value yields -1.
        /// </summary>
        private static PnSecKeyDerivation MapKeyDerivationValueToAsomValue(int attributeValue)
        {
            if (attributeValue == 1)
            {
                return PnSecKeyDerivation.KDFType1;
            }
            else
            {
                return (PnSecKeyDerivation)(-1);
            }
        }

        /// <summary>
        /// Values 1 and 2 map to the P256 and P521 curves, and anything else yields -1.
        /// </summary>
        private static PnSecKeyAgreement MapKeyAgreementValueToAsomValue(int attributeValue)
        {
            switch (attributeValue)
            {
                case 1:
                    return PnSecKeyAgreement.ECDH_P256;
                case 2:
                    return PnSecKeyAgreement.ECDH_P521;
                default:
                    return (PnSecKeyAgreement)(-1);
            }
        }

        /// <summary>
        /// Values 1 to 4 cover the two curves, each paired with SHA-256 or SHA-512. Any other value
        /// yields -1.
        /// </summary>
        private static PnSecDigitalSignature MapDigitalSignatureValueToAsomValue(int attributeValue)
        {
            switch (attributeValue)
            {
                case 1:
                    return PnSecDigitalSignature.ECDSA_P256_SHA_256;
                case 2:
                    return PnSecDigitalSignature.ECDSA_P256_SHA_512;
                case 3:
                    return PnSecDigitalSignature.ECDSA_P521_SHA_256;
                case 4:
                    return PnSecDigitalSignature.ECDSA_P521_SHA_512;
                default:
                    return (PnSecDigitalSignature)(-1);
            }
        }
    }
}
