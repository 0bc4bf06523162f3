/*
 * Delegate type for one creation attempt that returns identity data for an IIdent through out and
 * success as a bool.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl;

internal delegate bool TryCreateIdentData(IIdent ident, out IIdentDataEOM identData);
