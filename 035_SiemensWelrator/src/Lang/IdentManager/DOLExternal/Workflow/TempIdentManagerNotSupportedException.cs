/*
 * Derives from IdentManagerProxyException. The parameterless constructor supplies a fixed default
 * message, and the other constructor takes the caller's message.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
	[Serializable]
	[PublicUse]
	public class TempIdentManagerNotSupportedException : IdentManagerProxyException
	{
		public TempIdentManagerNotSupportedException(string msg)
			: base(msg)
		{

		}

		public TempIdentManagerNotSupportedException()
			: base("This IdentManager does not support this operations!")
		{

		}
	}
}
