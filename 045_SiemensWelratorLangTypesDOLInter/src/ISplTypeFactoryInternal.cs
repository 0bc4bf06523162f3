/*
 * Extends the extended type factory with a dictionary of type info keyed by string.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public interface ISplTypeFactoryInternal : ISplTypeFactoryExtended, DOLExternal.TypeSystem.ISplTypeFactory
    {
        IDictionary<string, SplTypeInfo> FixTypes { get; }
    }
}
