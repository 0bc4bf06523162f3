/*
 * Lists the known OB type names and display names. A description is looked up by type name through
 * the indexer, or by display name through GetOBTypeByDisplayName.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IMDDServiceOBTypes
    {
        List<String> Typenames{get;}
        IOBType this[string typename] { get;}
        /// <summary>
        /// IOBType.GetLibraryNumber takes the same interface type string, so callers can move there
        /// without passing a matching OB type.
        /// </summary>
        [Obsolete("Please use IOBType.GetLibraryNumber directly")]
        int GetSystemLibrarynumber(IOBType matchingOBType, String interfaceType);

        IEnumerable<String> DisplayNames { get; }
        IOBType GetOBTypeByDisplayName(string displayName);
    }
}
