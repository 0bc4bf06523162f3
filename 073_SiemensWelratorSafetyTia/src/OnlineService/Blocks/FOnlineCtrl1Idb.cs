/*
 * Exposes an FOnlineBlock as IFOnlineCtrl1Idb, and each of its members forwards to the shared
 * access proxy on every call.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks
{
	class FOnlineCtrl1Idb : FOnlineBlock, IFOnlineCtrl1Idb
	{
		public FOnlineCtrl1Idb(IFOnlineAccessProxy accessProxy) : 
			base (accessProxy)
		{ }

		public bool TestMode
		{
			get
			{
				return OnlineAccessProxy.TestMode;
			}
		}

		/// <summary>
		/// Implemented explicitly, like the members below it, so it is reachable only through an
		/// IFOnlineCtrl1Idb reference, while TestMode is also public on the class.
		/// </summary>
		long IFOnlineCtrl1Idb.MaximumCyclicTime
		{
			get
			{
				return OnlineAccessProxy.MaximumCyclicTime;
			}
		}

		long IFOnlineCtrl1Idb.MaxTimSfc
		{
			get
			{
				return OnlineAccessProxy.MaxTimSfc;
			}
		}

		long IFOnlineCtrl1Idb.FDiff
		{
		  get
		  {
			return OnlineAccessProxy.FDiff;
		  }
		}

		IList<object> IFOnlineCtrl1Idb.ReadOperands4ProgramValidation()
		{
			return OnlineAccessProxy.ReadOperands4ProgramValidation();
		}

		IList<object> IFOnlineCtrl1Idb.ReadOperands4TestMode()
		{
			return OnlineAccessProxy.ReadOperands4TestMode();
		}
	}
}
