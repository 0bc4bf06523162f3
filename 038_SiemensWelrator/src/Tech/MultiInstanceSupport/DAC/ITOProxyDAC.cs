/*
 * Declares access to a proxy's stored data. It covers the core object, the linked source object, a
 * cached access path that Reload re-reads, subtype strings, block-kind flags, prefix renaming and
 * the stored format version.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DAC
{
	internal interface ITOProxyDAC : IDisposable
	{
		ICoreObject CoreObject { get; }
		ICoreObject ProxySourceCoreObject { get; set; }
		AccessPath? AccessPath { get; set; }
		void Reload();
		string SubType { get; set; }
		string TOSubType { get; }
		string SITypeName { get; }
		bool IsDB { get; }
		bool IsFBT { get; }
		void UpdateName(string oldAccessPathStr, string newAccessPathStr);
		TOProxyVersionState GetTOProxyVersion(ref byte major, ref byte minor);
	}
}
