/*
 * Presents an FOnlineBlock as IFOnlineGlobDb, and almost all of its members are explicit interface
 * implementations that read the access proxy on each call. These cover test mode, version,
 * signature, timestamp and the operand lists, and one member writes a value in test mode. Only
 * GetLazyPassword and LazyVersion are public on the class itself.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks
{
	class FOnlineGlobDb : FOnlineBlock, IFOnlineGlobDb
	{
		#region ut helper
		// for ut, this default constructor is used

		public FOnlineGlobDb()
		{ }

		#endregion

		public FOnlineGlobDb(IFOnlineAccessProxy accessProxy) :
			base(accessProxy)
		{ }

		bool IFOnlineGlobDb.TestMode
		{
			get 
			{
				return OnlineAccessProxy.TestMode;
			}
		}

		bool IFOnlineGlobDb.IsDeactivationAllowed
		{
			get
			{
				return OnlineAccessProxy.IsDeactivationAllowed;
			}
		}

		int IFOnlineGlobDb.FastestCtrl1Idb
		{
			get
			{
				return OnlineAccessProxy.FastestCtrl1Idb;
			}
		}

		/// <summary>
		/// Calls GetPassword on every read, so repeated reads ask the proxy again, while
		/// GetLazyPassword offers a deferred variant.
		/// </summary>
		byte[] IFOnlineGlobDb.Password
		{
			get
			{
				return OnlineAccessProxy.GetPassword();
			}
		}

		/// <summary>
		/// The caller supplies the version as a Lazy&lt;int&gt;, such as LazyVersion below, and the
		/// proxy builds the deferred password from it.
		/// </summary>
		public Lazy<byte[]> GetLazyPassword(Lazy<int> lazyVersion)
		{
			return OnlineAccessProxy.GetLazyPassword(lazyVersion);
		}

		int IFOnlineGlobDb.Version
		{
			get 
			{
				return OnlineAccessProxy.Version;
			}
		}

		public Lazy<int> LazyVersion
		{
			get { return OnlineAccessProxy.LazyVersion; }
		}

		int IFOnlineGlobDb.QTestmode
		{
			get
			{
				return OnlineAccessProxy.QTestmode;
			}
		}

		int IFOnlineGlobDb.Signature
		{
			get
			{
				return OnlineAccessProxy.Signature;
			}
		}

		DateTime IFOnlineGlobDb.Timestamp
		{
			get
			{
				return OnlineAccessProxy.Timestamp;
			}
		}

		IList<object> IFOnlineGlobDb.ReadOperands4DeactivateSafetyMode()
		{
			return OnlineAccessProxy.ReadOperands4DeactivateSafetyMode();
		}

		IList<object> IFOnlineGlobDb.ReadOperands4TestMode()
		{
			return OnlineAccessProxy.ReadOperands4TestMode();
		}

		/// <summary>
		/// Returns the proxy's result for writing the given value while in test mode.
		/// </summary>
		bool IFOnlineGlobDb.WriteValueInTestMode(int value)
		{
			return OnlineAccessProxy.WriteValueInTestMode(value);
		}
	}
}
