/*
 * Returns a dictionary that maps type classes to bit sizes stored as uint.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
	public interface ITypeToWidestBitSizeMapping
	{
		IDictionary<TypeClass, uint> GetTypeToWidestBitSizeMapping();
	}
}
