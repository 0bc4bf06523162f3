using System.Collections.Generic;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;
/// <summary>
/// Provides basic statistical information about idents (i.e. tag or constant references) that are of the same type
/// (e.g. <see cref="T:Siemens.Simatic.PlcLanguages.Ident.OperandIdent" />)
/// that are referenced by one or multiple blocks. Acutal idents and details about a concrete ident instance (e.g. the
/// usage locations)
/// can be retrieved by calling <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentDetails" />
/// </summary>
public interface IIdentTypeStatistics
{
    /// <summary>
    /// Gets an instance of <see cref="System.Type" /> that represents the ident type for which these statistics are valid.
    /// </summary>
    System.Type IdentType
    {
        // Together with TotalIdentCount, this identifies the slice of the analysis this instance
        // covers. The IDs from GetAvailableIdents are only meaningful for this type, so pass them
        // back to GetIdentDetails on this same instance.
        get;
    }

    /// <summary>
    /// Gets the total number of idents that of this ident type that are being used.
    /// </summary>
    int TotalIdentCount
    {
        // This counts idents, not usages. One ident referenced from many line items still counts
        // once here; the usages are counted by GetTotalNumberOfXrefLocations.
        get;
    }

    /// <summary>
    /// Gets the total number of xref locations (e.g. line items) that reference any of the idents of this instance.
    /// </summary>
    /// <param name="hidden">Specifies whether hidden locations should be included in the result count or not.</param>
    /// <returns>The total number of xref locations for all idents of this instance.</returns>
    /// <remarks>Locations are objects referenced by the xref-notifications. <br />
    /// They are collected when crosslinks are created. <br />
    /// Depending on the concrete idents referenced in a block locations are for example line item objects.</remarks>
    int GetTotalNumberOfXrefLocations(bool hidden);

    /// <summary>
    /// Gets an enumerable list of reference IDs (i.e. an integer value) for all idents of a concrete object type.
    /// </summary>
    /// <remarks>Use the reference-IDs for example to retrieve an instance of <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentDetails" />
    /// for a concrete ident as an integer value by calling <see cref="M:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentTypeStatistics.GetIdentDetails(System.Int32)" />.</remarks>
    IEnumerable<int> GetAvailableIdents();

    /// <summary>
    /// Gets <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentDetails" /> for an ident with the specific reference-ID
    /// </summary>
    /// <param name="identRefId">The reference-ID as retrieved via <see cref="M:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentTypeStatistics.GetAvailableIdents" />.</param>
    /// <returns>An <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentDetails" />-instance that provides detailed information about the ident.</returns>
    IIdentDetails GetIdentDetails(int identRefId);
}
