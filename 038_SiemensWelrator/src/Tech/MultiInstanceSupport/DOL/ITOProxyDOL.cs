/*
 * Extends the public proxy with core-object access, reloading, subtype and type names, and a DB
 * flag. It also adds prefix renaming of access paths, a service resolver and the stored format
 * version check.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
	internal interface ITOProxyDOL : ITOProxy, IServiceProvider
	{
		ICoreObject CoreObject { get; }
		void Reload();
		string SubType { get; }
		string SITypeName { get; }
		bool IsDB { get; }
		void UpdateName(IMember member = null, AccessPath? oldAccessPath = null, AccessPath? newAccessPath = null);
		IResolver Resolver { get; }
		TOProxyVersionState GetTOProxyVersion(ref byte major, ref byte minor);
	}
}
