/*
 * Adds two read-only properties to the absolute global access contract, a type-system type and a
 * list of dimensions, both marked readable in reader mode.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    public interface IAbsoluteGlobalAccessInternal : IAbsoluteGlobalAccess
    {
        [ReaderMode_ReadAllowed()]
        ISplSwType SubType { get; }

        [ReaderMode_ReadAllowed()]
        IList<IDimension> Bounds { get; }
    }
}
