/*
 * Abstract, serializable base for ident manager proxy exceptions; subclasses pass only a message
 * to it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
	[Serializable]
	[PublicUse]
	public abstract class IdentManagerProxyException : Exception
	{
		protected IdentManagerProxyException(string msg): base(msg)
		{
			
		}
	}
}
