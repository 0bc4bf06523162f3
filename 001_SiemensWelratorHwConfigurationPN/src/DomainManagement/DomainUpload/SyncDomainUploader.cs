using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.DomainUpload
{
    internal class SyncDomainUploader
    {
        public string DomainName { get; private set; } = string.Empty;

        public bool IsExtendedSyncDomainBackPackAttribute { get; private set; }

        public bool PnIrtSyncDomainExpertMode { get; private set; }

        public byte PnIrtBandwidthLevel { get; private set; }

        public string PnSyncDomainMissingParticipants { get; private set; } = string.Empty;

        public bool PnIrtSyncDomainFFW { get; private set; }

        public bool IsValid { get; private set; } = true;

        public SyncDomainUploader(string syncDomainData)
        {
            if (string.IsNullOrEmpty(syncDomainData))
            {
                IsValid = false;
                return;
            }

            string[] parameter = syncDomainData.Split('\u0003');
            if (!parameter.Any())
            {
                IsValid = false;
                return;
            }

            DomainName = parameter[0];
            // For example, a record of four fields "D", "True", "2" and "x" gives expert mode
            // true, level 2 and missing participants "x". With two or three fields only the name
            // is kept.
            if (parameter.Length > 3)
            {
                IsExtendedSyncDomainBackPackAttribute = true;

                PnIrtSyncDomainExpertMode = bool.TryParse(parameter[1], out bool value) ? value : false;
                // Non-numeric text or values outside 0–255 fall back to level 0.
                PnIrtBandwidthLevel = byte.TryParse(parameter[2], out byte byteValue) ? byteValue : (byte)0;
                PnSyncDomainMissingParticipants = parameter[3];
            }
            if (parameter.Length > 4)
            {
                PnIrtSyncDomainFFW = bool.TryParse(parameter[4], out bool value) ? value : false;
            }
        }

        public void SetSyncDomainProperties(IConfigObject syncDomain, bool isDefaultDomain = false)
        {
            if (syncDomain == null)
            {
                return;
            }
            syncDomain.AttributeAccess.SetAnyAttribute("Name", DomainName);

            // For non-extended records these attributes are left untouched. For an extended record
            // without a fifth field, FFW is written as false.
            if (IsExtendedSyncDomainBackPackAttribute)
            {
                syncDomain.AttributeAccess.SetAnyAttribute("PnIrtSyncDomainExpertMode", PnIrtSyncDomainExpertMode);
                syncDomain.AttributeAccess.SetAnyAttribute("PnIrtBandwidthLevel", PnIrtBandwidthLevel);
                syncDomain.AttributeAccess.AddAnyAttribute("PnSyncDomainMissingParticipants", null, PnSyncDomainMissingParticipants,
                    false, true);

                syncDomain.AttributeAccess.SetAnyAttribute("PnIrtSyncDomainFFW", PnIrtSyncDomainFFW);
            }

            syncDomain.AttributeAccess.AddAnyAttribute("PnIsDefaultDomain", null, isDefaultDomain, false,
                true);
        }
    }
}
