using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Newtonsoft.Json;
using System;
using System.Xml.Linq;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// This is the main class for fingerprint providers on the failsafe side.<br/>
    /// It is used to differ between fbd blocks and udts and forwards the work to the correct classes.
    /// </summary>
    internal class FPlcEntityProvider : Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal.VelvoTroEntityProvider<XElement>, Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal.VelvoTroEntityProvider<ICoreObject>, IFPlcEntityProvider
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IFFingerprintToXmlConverter m_FingerprintToXmlConverter;
        
        /// <summary>
        /// Creates a new instance of a <see cref="FPlcEntityProvider"/>.
        /// </summary>
        /// <param name="failsafeObjectFactory">Instance of the failsafeObjectFactory used for accessing supplements</param>
        /// <param name="fingerPrintData">The data of the fingerprint</param>
        /// <param name="fingerprintToXmlConverter">The class which is able to convert the fingerprint to an XML used to store the data into the PLC</param>
        public FPlcEntityProvider(IFailsafeObjectFactory failsafeObjectFactory, IFFingerprintData fingerPrintData, IFFingerprintToXmlConverter fingerprintToXmlConverter)
        {
            // All three dependencies are required. A null argument fails here, so the null test on
            // FFingerprint in WriteDestinationData can never be true.
            m_FailsafeObjectFactory = failsafeObjectFactory ?? 
                throw new ArgumentNullException("failsafeObjectFactory");
            FFingerprint = fingerPrintData ??
                throw new ArgumentNullException("fingerPrintData");
            m_FingerprintToXmlConverter = fingerprintToXmlConverter ??
                throw new ArgumentNullException("fingerprintToXmlConverter");
        }

        #region VelvoTroEntityProvider implementation

        /// <inheritdoc/>
        public string ProviderId
        {
            get { return FingerprintConstants.ProviderIdAndFingerprintsElementName; }
        }
        #endregion

        #region VelvoTroEntityProvider<XElement> implementation

        /// <inheritdoc/>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }

            if (destinationData == null)
            {
                throw new ArgumentNullException("destinationData");
            }

            // This is the correct element. If we have a fingerprint, add its xml to it.
            if (ProviderId.Equals(destinationData.Name.LocalName) && FFingerprint != null)
            {
                // Only the element whose local name is the provider id gets the fingerprint. Any
                // other element is left unchanged and reported with false, so another provider can
                // handle it.
                m_FingerprintToXmlConverter.WriteFBlockOrUdtFingerprintDataToXml(FFingerprint, destinationData);
                return true;
            }

            // This is not the right element for this provider.
            return false;
        }

        /// <inheritdoc/>
        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }

            if (destinationData == null)
            {
                throw new ArgumentNullException("destinationData");
            }

            if (ProviderId.Equals(destinationData.Name.LocalName))
            {
                // This is the correct element. 
                // If fingerprint isn't null and the right one, source type matches destination and was correctly loaded into the dataset.
                var udt = FFingerprint as IFUdtFingerprintData;
                var fBlock = FFingerprint as IFBlockFingerprintData;

                // True means only that the fingerprint is a UDT or block kind; nothing is read
                // from the element. A fingerprint of any other kind returns false even on the
                // matching element.
                if (udt != null || fBlock != null)
                {
                    return true;
                }

                // This is the right element for this provider, but it doesn't carry a fingerprint.
            }

            // This is not the right element for this provider.
            return false;
        }

        #endregion

        #region VelvoTroEntityProvider<ICoreObject> implementation

        /// <summary>
        /// This function is called to write information from the provider to a given online UDT core instance. (via the supplement objects)
        /// In this case everything fingerprint related except for the name (which is attached with the VelvoTroEntityProvider&lt;XElement&gt; interface) is being written.
        /// </summary>
        /// <param name="plcEntity">Information about a plc entity which is an instance of the core object containing this fingerprint</param>
        /// <param name="destinationData">The object to which the fingerprint should be written to</param>
        /// <returns>true if the fingerprint was successfully written into the given object, false otherwise</returns>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }

            if (destinationData == null)
            {
                throw new ArgumentNullException("destinationData");
            }

            // UDT is tested first. Code that adds a type implementing both fingerprint interfaces
            // would take this branch and never reach the block writes.
            var udt = FFingerprint as IFUdtFingerprintData; // Fingerprint can also be a FBlockFingerprint
            if (udt != null)
            {
                SetFCompliantValueInOnlineUdtObject(destinationData, udt.IsFCompliant);
                return true;
            }

            var fBlock = FFingerprint as IFBlockFingerprintData; // Fingerprint can also be a FUdtFingerprint
            if (fBlock != null)
            {
                var onlineBlock = m_FailsafeObjectFactory.Create<ICommonBlockBase>(destinationData);

                // online block supplements
                var infoData = onlineBlock.ExpandoInformationData;
                // These attribute names must match CrcExpandoAttributeName and
                // FunctionalSignatureExpandoAttributeName in FingerprintConstants. For an offline
                // SysInfoDb the second value is 0.
                infoData.SetAttribute("Checksum", fBlock.Crc);
                infoData.SetAttribute("BlockChecksum", fBlock.FunctionalSignature);

                // block information supplements
                IFBlock failsafeBlock;                                   // TryCreate necessary, because fBlocks are also used for SysInfoDb (no failsafe corecreated object)
                // Create would fail for a SysInfoDb, which has no failsafe block object. Failing
                // TryCreate skips only the four identity fields; the intent flag and folder
                // signatures below are still written.
                if (m_FailsafeObjectFactory.TryCreate(destinationData, out failsafeBlock))
                {
                    // Enums are stored as int, so changing their underlying values changes what is
                    // stored.
                    failsafeBlock.BlockFingerprintBlockMainRole = (int)fBlock.Role;
                    failsafeBlock.BlockFingerprintBlockOrigin = (int)fBlock.Origin;
                    failsafeBlock.BlockFingerprintBlockGroup = (int)fBlock.Group;
                    failsafeBlock.BlockFingerprintBlockNameType = (int)fBlock.BlockName;
                }

                // online block attribute ("Has failsafe intent")
                SetHasFailsafeIntentValueInOnlineBlockObject(destinationData, fBlock.BlockHasFailsafeIntent);

                // SysInfoDb 
                var sysInfo = FFingerprint as IFSysInfoDbFingerprintData;
                // This runs after the general block writes, so a SysInfoDb gets checksum, intent
                // and signatures together.
                if (sysInfo != null)
                {
                    var onlineBlockSupplementObject = onlineBlock as IHasOnlineCpu;
                    IUnspecificOnlineCpu onlineCpu;
                    // With no online CPU the signature repository is silently not updated, but the
                    // method still returns true.
                    if (onlineBlockSupplementObject != null && onlineBlockSupplementObject.TryGetOnlineCpu(out onlineCpu))
                    {
                        // A string that is not valid JSON for Group makes the deserializer throw
                        // out of this method after the earlier attributes were already set.
                        onlineCpu.GetSupplement<IOnlineSignatureRepository>().Update(JsonConvert.DeserializeObject<Group>(sysInfo.FolderSignatures));
                    }
                }

                return true;
            }

            // The fingerprint is neither a UDT nor a block, so nothing was written.
            return false;
        }

        /// <summary>
        /// This function gets called to read information (via the supplement objects).
        /// Not used here, every value is supplied on construction of the provider.
        /// </summary>
        /// <param name="plcEntity">Information about a plc entity which is an instance of the core object containing this fingerprint</param>
        /// <param name="destinationData">The object</param>
        /// <returns>allways false, as this method is not used</returns>
        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
        {
            // All data comes in through the constructor, so reading from a core object never
            // applies.
            return false;
        }

        #endregion

        #region Setting single values

        private void SetFCompliantValueInOnlineUdtObject(ICoreObject onlineUdtCoreObject, bool currentValue)
        {
            GetFObjectFromOnlineObject(onlineUdtCoreObject).IsFailsafeCompliant = currentValue;
        }

        private void SetHasFailsafeIntentValueInOnlineBlockObject(ICoreObject onlineBlockCoreObject, bool currentValue)
        {
            GetFObjectFromOnlineObject(onlineBlockCoreObject).HasFailsafeIntent = currentValue;
        }

        #endregion

        /// <summary>
        /// Create is used, not TryCreate, so objects without an IFObject fail here instead of being
        /// skipped.
        /// </summary>
        private IFObject GetFObjectFromOnlineObject(ICoreObject onlineCoreObject)
        {
            return m_FailsafeObjectFactory.Create<IFObject>(onlineCoreObject);
        }

        #region IFPlcEntityProvider implementation

        /// <inheritdoc/>
        public IFFingerprintData FFingerprint { get; }

        #endregion
    }
}
