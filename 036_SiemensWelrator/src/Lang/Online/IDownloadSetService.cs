/*
 * Declares a store of online IDs grouped by download timestamp, which can be queried and cleared,
 * plus a factory that gets or creates one store for each offline target.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities.Tasks;
using Siemens.AutomationCore;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Online
{
	public interface IDownloadSetService
	{
		void Add(UInt64 downloadTimeStamp, IEnumerable<OnlineID> idList);
		bool Contains(UInt64 timestamp, OnlineID id);
		void Clear();
	}

	public interface IDownloadSetServiceFactory
	{
		IDownloadSetService GetOrCreateDownloadSetService(ICoreObject offlineTarget);
	}
}
