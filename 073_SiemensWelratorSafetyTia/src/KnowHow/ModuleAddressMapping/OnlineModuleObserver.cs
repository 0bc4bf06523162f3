/*
 * Reads fail-safe module infos from a controller's online engineering data block and caches them.
 * The block is read again only when its checksum differs from the last one recorded. Otherwise,
 * and when a read fails, the previous cached list is returned. It also forwards the controller
 * target's deletion as its own event and detaches from that event on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
	internal class OnlineModuleObserver : IOnlineModuleObserver, IDisposable
	{
		private readonly IFailsafeOnlineService m_FailsafeOnlineService;
		/// <summary>
		/// Starts empty, so callers get an empty sequence until the first successful read. Dispose
		/// sets it to null.
		/// </summary>
		IList<IFailsafeModuledataInfo> m_CachedOnlineModules;

		public event EventHandler<EventArgs> OnlineTargetDeleted;

		/// <summary>
		/// Both checksums start at zero, so a first block with a non-zero checksum is always read.
		/// </summary>
		uint FGlobDbCheckSum { get; set; }
		uint FEngDbCheckSum { get; set; }

		public ICoreObject OnlineControllerTarget { get; }


		public OnlineModuleObserver(IFailsafeOnlineService failsafeOnlineService, ICoreObject onlineControllerTarget)
		{
			if (failsafeOnlineService == null)
				throw new ArgumentNullException("failsafeOnlineService");

			if (onlineControllerTarget == null)
				throw new ArgumentNullException("onlineControllerTarget");

			OnlineControllerTarget = onlineControllerTarget;

			m_FailsafeOnlineService = failsafeOnlineService;

			m_CachedOnlineModules = new List<IFailsafeModuledataInfo>();

			RegisterTargetDeletedEvent();
		}


		public IEnumerable<IFailsafeModuledataInfo> GetOnlineModuleInfos()
		{
			return RetrieveOnlineModuleInfos();
		}


		IEnumerable<IFailsafeModuledataInfo> RetrieveOnlineModuleInfos()
		{
			IEnumerable<IFailsafeModuledataInfo> retrievedOnlineModuleInfos;

			if (TryRetrieveOnlineModuleInfosFrom(m_FailsafeOnlineService.GetFOnlineFEngDb(true), out retrievedOnlineModuleInfos))
			{
				m_CachedOnlineModules = retrievedOnlineModuleInfos.ToList();
			}

			return m_CachedOnlineModules;
		}


		bool TryRetrieveOnlineModuleInfosFrom(IFOnlineEngineDb onlineBlock, out IEnumerable<IFailsafeModuledataInfo> retrievedOnlineModuleInfos)
		{
			retrievedOnlineModuleInfos = null;

			// The checksum is recorded before the data is read. If the read then fails, the new
			// checksum is still kept, and that block version is not read again until its checksum
			// changes.
			if (onlineBlock != null && !IsCheckSumUpToDate(onlineBlock))
			{
				UpdateCheckSum(onlineBlock);
				// Reads the data from the same block instance whose checksum was just compared.
				return onlineBlock.TryGetFailsafeModuleDataInfos(out retrievedOnlineModuleInfos);
			}

			return false;
		}


		/// <summary>
		/// Blocks named neither "F_GLOBDB" nor "F_FENGDB" always count as out of date, so they are
		/// read on every call.
		/// </summary>
		private bool IsCheckSumUpToDate(IFOnlineBlock onlineBlock)
		{
			if (onlineBlock.Name.Equals("F_GLOBDB"))
				return FGlobDbCheckSum == onlineBlock.CheckSum;

			return onlineBlock.Name.Equals("F_FENGDB") && FEngDbCheckSum == onlineBlock.CheckSum;
		}

		/// <summary>
		/// Checksums of blocks with any other name are not recorded.
		/// </summary>
		private void UpdateCheckSum(IFOnlineBlock onlineBlock)
		{
			if (onlineBlock.Name.Equals("F_GLOBDB"))
				FGlobDbCheckSum = onlineBlock.CheckSum;

			if (onlineBlock.Name.Equals("F_FENGDB"))
				FEngDbCheckSum = onlineBlock.CheckSum;

		}


		void RegisterTargetDeletedEvent()
		{
			((ICoreObjectEvents)OnlineControllerTarget).ObjectDeletedEvent += OnOnlineControllerTargetDeleted;
		}


		void UnregisterTargetDeletedEvent()
		{
			((ICoreObjectEvents)OnlineControllerTarget).ObjectDeletedEvent -= OnOnlineControllerTargetDeleted;
		}


		/// <summary>
		/// The event is re-raised with this observer as sender, which the classic collector uses to
		/// find the cache entry.
		/// </summary>
		void OnOnlineControllerTargetDeleted(object sender, CoreObjectEventArgs coreObjectEventArgs)
		{
			OnlineTargetDeleted?.Invoke(this, new EventArgs());
		}


		public void Dispose()
		{
			UnregisterTargetDeletedEvent();

			m_CachedOnlineModules.Clear();
			m_CachedOnlineModules = null;
		}
	}
}
