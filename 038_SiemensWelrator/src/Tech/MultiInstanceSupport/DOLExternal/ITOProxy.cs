/*
 * Exposes the public view of a proxy: its block, member, access path, version guid and FB-type
 * flag, plus service lookup.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal
{
	public interface ITOProxy : IServiceProvider
	{
		IBlock Block { get; }
		IMember Member { get; }
		AccessPath AccessPath { get; }
		Guid ToVersionGuid { get; }
		bool IsFBT { get; }
	}
}
