using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// The overload with resolveIdentsWithHiddenLocations controls whether idents whose locations
    /// are hidden get resolved.
    /// </summary>
    public interface IXRefBrowsableProvider
    {
        IEnumerable<IBrowsable> GetXRefBrowsables(IEnumerable<IIdent> idents);
        IBrowsable GetXRefBrowsable(IIdent ident);
        IBrowsable GetXRefBrowsable(IIdent ident, bool resolveIdentsWithHiddenLocations);

        /// <summary>
        /// Creates an XRef feeler browsable Id for a specific block version.
        /// E.g. Can be used to feel an UDT that is source for a variable in a DB.
        /// The version of the UDT being core version 1.0, but the DB uses the interface definition
        /// of a common library version (1.5.0.0).
        /// </summary>
        /// <param name="controllerTarget">the core object on which the block resides. This can be a station, a controller or a program (PC)</param>
        /// <param name="typeGuid">the core object type that hold the block information, coreversion 1.0.</param>
        /// <param name="versionGuid">the version core object.</param>
        /// <returns>An IBrowsable implementation suitable for XRef feeling.</returns>
        IBrowsable GetXRefBrowsable(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid);
    }
}
