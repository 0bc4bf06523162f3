/*
 * Immutable fingerprint record for a fail-safe block, with every value fixed in the constructor.
 * Each value has a companion AttributId property that gives the constant Id under which
 * FFingerprintToXmlConverter writes it.
 */
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    internal class FBlockFingerprintData : IFBlockFingerprintData
    {
        #region IFBlockFingerprintData Members
        /// <summary>
        /// These Id strings must stay equal to the literals that XmlToFingerprintDataConverter
        /// searches for, such as "Crc" and "BlockFailsafeIntent", or stored XML can no longer be
        /// read back.
        /// </summary>
        public string CrcAttributId
        {
            get { return "Crc"; }
        }

        public uint Crc
        {
            get;
        }

        public string FunctionalSignatureAttributId
        {
            get { return "FunctionalSignature"; }
        }

        public int FunctionalSignature
        {
            get;
        }

        public string BlockMainRoleAttributId
        {
            get { return "BlockMainRole"; }
        }
        public BlockMainRole Role
        {
            get;
        }

        public string BlockOriginAttributId
        {
            get { return "BlockOrigin"; }
        }
        public BlockOrigin Origin
        {
            get;
        }
        public string BlockGroupAttributId
        {
            get { return "BlockGroup"; }
        }
        public BlockGroup Group
        {
            get;
        }
        public string BlockNameAttributId
        {
            get { return "BlockName"; }
        }
        public BlockName BlockName
        {
            get;
        }

        public string BlockHasFailsafeIntentAttributId
        {
            get { return "BlockFailsafeIntent"; }
        }

        public bool BlockHasFailsafeIntent
        {
            get;
        }

        #endregion

        /// <summary>
        /// Unpacks the FBlockIdentity into four separate properties so that each one is written as
        /// its own XML entry.
        /// </summary>
        public FBlockFingerprintData(uint crc, int functionalSignature, FBlockIdentity blockIdentity, bool hasFailsafeIntent)
        {
            Crc = crc;
            FunctionalSignature = functionalSignature;
            Role = blockIdentity.Role;
            Origin = blockIdentity.Origin;
            Group = blockIdentity.Group;
            BlockName = blockIdentity.BlockName;
            BlockHasFailsafeIntent = hasFailsafeIntent;
        }

        /// <summary>
        /// Overload for callers that have no functional signature; it stores 0.
        /// </summary>
        public FBlockFingerprintData(uint crc, FBlockIdentity blockIdentity, bool hasFailsafeIntent)
            : this(crc, 0, blockIdentity, hasFailsafeIntent)
        {
        }
    }
}
