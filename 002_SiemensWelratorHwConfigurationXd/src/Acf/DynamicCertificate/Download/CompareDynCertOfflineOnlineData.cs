using System.Linq;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;

using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Download;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Download
{
	/// <summary>
	/// CompareDynCertOfflineOnlineData is responsible to compare the Dynamic
	/// certificate offline data (database) with the online data (Plc, OMS).
	/// </summary>
	internal class CompareDynCertOfflineOnlineData: ICompareDynCertOnlineOfflineData
	{
		private readonly IDynamicCertificateAddOns m_OfflineData;

		private readonly IDynCertOnlineData m_OnlineData;
		internal CompareDynCertOfflineOnlineData(IDynamicCertificateAddOns offlineData,IDynCertOnlineData onlineData)
		{
			this.m_OfflineData = offlineData;
			this.m_OnlineData = onlineData;
		}

		/// <summary>
		/// The data is unequal whenever either side is null or the folder counts differ, for
		/// example 3 online folders against 2 offline.
		/// </summary>
		bool ICompareDynCertOnlineOfflineData.IsOnlineDataEqualsOffline()
		{
			if (this.m_OfflineData == null || this.m_OnlineData == null ||
			    this.m_OnlineData.OnlineFolderData.Count() != this.m_OfflineData.Count)
			{
				return  false;
			}
			
			foreach (var online in this.m_OnlineData.OnlineFolderData)
			{
				// Folders are matched by GUID. An online folder with no offline GUID match
				// counts as a difference, and matched pairs must agree on name and ID.
				var offline = this.m_OfflineData.DynamicCertificateAddOn.FirstOrDefault(b => b.FolderGuid == online.OnlineGuid);
				if (offline==null || !CompareFolderNameAndID(offline, online))
					return false;				
			}
			return true;
		}

		private bool CompareFolderNameAndID(IDynamicCertificateFolder offline, DynCertOnlineFolder online)
		{
			return offline.CertificateFolderName == online.OnlineFolderName &&
			       offline.Id == online.OnlineFolderId;
		}
	}
}
