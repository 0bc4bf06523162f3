/*
 * Bundles a load connection's offline and online targets with the shared load data into one object
 * seen only through IHwRetainDiscoveryContext. Instances come only from CreateContext, which
 * checks its arguments and reads both targets at that moment, so later changes to the connection
 * are not reflected.
 */
namespace Siemens.Welrator.PlcLanguages.Online
{
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;

	using Siemens.Automation.DomainServices;
	using Siemens.Automation.ObjectFrame;

	using System;

	internal class HwRetainDiscoveryContext : IHwRetainDiscoveryContext
	{
		private HwRetainDiscoveryContext()
		{ }

		private HwRetainDiscoveryContext(ICoreObject offlineTarget, ICoreObject onlineTarget, ILoadCommonData loadCommonData)
		{
			m_OfflineTarget = offlineTarget;
			m_OnlineTarget = onlineTarget;
			m_LoadCommonData = loadCommonData;
		}

		public static IHwRetainDiscoveryContext CreateContext(ILoadConnectionDecorator loadConnection, ILoadCommonData loadCommonData)
		{
			// Only the connection and the common data are checked; the targets it yields are
			// stored as returned, even if null.
			if (loadConnection == null)
				throw new ArgumentNullException("loadConnection");

			if (loadCommonData == null)
				throw new ArgumentNullException("loadCommonData");

			return new HwRetainDiscoveryContext(loadConnection.OfflineTarget, loadConnection.OnlineTarget, loadCommonData);
		}

		/// <summary>
		/// These getters are explicit implementations, callable only through an
		/// IHwRetainDiscoveryContext reference.
		/// </summary>
		ICoreObject IHwRetainDiscoveryContext.GetOfflineTarget()
		{
			return m_OfflineTarget;
		}

		ICoreObject IHwRetainDiscoveryContext.GetOnlineTarget()
		{
			return m_OnlineTarget;
		}

		ILoadCommonData IHwRetainDiscoveryContext.GetLoadCommonData()
		{
			return m_LoadCommonData;
		}

		/// <summary>
		/// Readonly fields are set once in the constructor and cannot change after creation.
		/// </summary>
		private readonly ICoreObject m_OfflineTarget;
		private readonly ICoreObject m_OnlineTarget;
		private readonly ILoadCommonData m_LoadCommonData;

	}
}
