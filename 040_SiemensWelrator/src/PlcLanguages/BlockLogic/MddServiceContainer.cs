/*
 * Pairs an MDD service with a list of cookies, seeded with the cookie passed to the constructor.
 * Dispose only drops both references, so both properties read null afterwards.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal sealed class MddServiceContainer : IDisposable
	{
		internal IMDDService ImddService { get; private set; }

		internal List<int> CookieList { get; private set; }

		public MddServiceContainer(IMDDService mddService, int cookie)
		{
			if (mddService == null)
			{
				throw new ArgumentNullException("mddService");
			}
			ImddService = mddService;
			CookieList = new List<int>
			{
				cookie
			};
		}

		public void Dispose()
		{
			ImddService = null;
			CookieList = null;
		}
	}
}
