using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using System.Collections.Generic;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;
/// <summary>
/// Provides detailed information about a concrete ident (i.e. tag or constant reference) such as the location
/// where the ident is being used.
/// </summary>
public interface IIdentDetails
{
    /// <summary>
    /// Gets the reference-ID that is used internally to identify the ident across crosslinks and within the
    /// ident manager.
    /// </summary>
    int IdentRefId
    {
        // This ID is the key that ties one ident to its crosslinks and its ident manager entry.
        // Code that caches details should key on this value and not on the display name, which can
        // differ for the same ident.
        get;
    }

    /// <summary>
    /// Gets the display name of the ident.
    /// </summary>
    string Display
    {
        // This is only the display text. Lookups should use IdentRefId, because the display string
        // is not stated to be unique or stable.
        get;
    }

    /// <summary>
    /// Gets the total number of xref locations (e.g. line items) that reference the ident.
    /// </summary>
    /// <param name="hidden">Specifies whether the hidden locations (those are invisible to the user) should be included in the result count or not.</param>
    /// <returns>The number of locations as an int-value.</returns>
    /// <remarks>Locations are objects referenced by the xref-notifications. <br />
    /// They are collected when crosslinks are created. <br />
    /// Depending on the concrete ident in a block locations are for example line item objects.</remarks>
    int GetTotalNumberOfXrefLocations(bool hidden);

    /// <summary>
    /// Gets all xref locations that reference the ident.
    /// </summary>
    /// <param name="hidden">Specifies whether hidden locations (those are invisible to the user) should be included in the result or not.</param>
    /// <returns>An enumerable instance providing access to the xref locations.</returns>
    /// <remarks>Locations are objects referenced by the xref-notifications. <br />
    /// They are collected when crosslinks are created. <br />
    /// Depending on the concrete ident in a block locations are for example line item objects.</remarks>
    IEnumerable<CrossRefLocation> GetXrefLocationsForIdent(bool hidden);

    /// <summary>
    /// Gets a value indicating whether the ident references an external symbol item.
    /// If true, then this means the operand refers to a ProgramElement which is defined external.
    /// </summary>
    bool HasExternalReference
    {
        // When this is false, ExternalReferenceInfo carries nothing defined, so this flag acts as
        // a guard for that property rather than a separate fact about the ident.
        get;
    }

    /// <summary>
    /// Gets access to <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IExternalReferenceInfo" /> instance that contains information
    /// about where we could find our symbol in our external source. Only set if <see cref="P:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentDetails.HasExternalReference" /> is set to true.
    /// </summary>
    IExternalReferenceInfo ExternalReferenceInfo
    {
        // Callers should check HasExternalReference before using this value; the contract defines
        // it only when that flag is true, so code that reads it for a local ident must expect no
        // meaningful reference information.
        get;
    }
}
