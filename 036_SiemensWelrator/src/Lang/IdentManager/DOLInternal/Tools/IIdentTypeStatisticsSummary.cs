namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;
/// <summary>
/// Provides basic statistical information about idents (i.e. tag or constant references) that are of the same type
/// (e.g. <see cref="T:Siemens.Simatic.PlcLanguages.Ident.OperandIdent" />)
/// that are referenced by one or multiple blocks.
/// </summary>
public interface IIdentTypeStatisticsSummary
{
    /// <summary>
    /// Gets an instance of <see cref="System.Type" /> that represents the ident type for which these statistics are valid.
    /// </summary>
    System.Type IdentType
    {
        // This summary is the multi-block counterpart of IIdentTypeStatistics without per-ident
        // access. Code that needs reference IDs or details has to go through the per-block
        // statistics instead.
        get;
    }

    /// <summary>
    /// Gets the total number of idents that of this ident type that are being used.
    /// </summary>
    int TotalIdentCount
    {
        // This counts distinct idents of this type across all analyzed blocks. It is a different
        // number from the xref location count, which counts every usage site.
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
}
