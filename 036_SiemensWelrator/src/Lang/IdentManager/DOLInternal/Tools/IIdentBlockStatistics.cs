using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;
/// <summary>
/// Provides basic statistical information about the idents (i.e. tag and constant references)
/// that are referenced by a single block.
/// The actual idents can be retrieved by specifying a concrete <see cref="T:System.Type" /> (e.g. <see cref="T:Siemens.Simatic.PlcLanguages.PLInterface.Classic.VELVOTROPrgTempVar" />)
/// </summary>
public interface IIdentBlockStatistics
{
    /// <summary>
    /// Gets the block for which the idents will be analyzed.
    /// </summary>
    ICoreObject Block
    {
        // The counts and types exposed here describe only idents referenced by this block, even
        // when the parent result covered several blocks.
        get;
    }

    /// <summary>
    /// Gets the total number of all idents of all types that are referenced by the target block.
    /// </summary>
    /// <returns>The total number of idents of all types.</returns>
    int GetTotalIdentCount();

    /// <summary>
    /// Gets a list with all types containing idents that are referenced by the target block.
    /// </summary>
    /// <returns>A list with the types of all found idents.</returns>
    IEnumerable<System.Type> GetAvailableIdentTypes();

    /// <summary>
    /// Gets <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentTypeStatistics" /> for a concrete <see cref="T:System.Type" />  
    /// (e.g. <see cref="T:Siemens.Simatic.PlcLanguages.PLInterface.Classic.VELVOTROPrgTempVar" />).
    /// </summary>
    /// <param name="identType">The type of idents for which the statistics should be created.</param>
    /// <returns>An <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentTypeStatistics" />-instance for the specified type.</returns>
    IIdentTypeStatistics GetStatisticsForType(System.Type identType);

    /// <summary>
    /// Gets the total number of locations (e.g. line items) that reference any of the idents of this instance.
    /// </summary>
    /// <param name="hidden">Specifies whether hidden locations should be included in the result count or not.</param>
    /// <returns>The total number of locations.</returns>
    /// <remarks>Locations are objects referenced by the xref-notifications. <br />
    /// They are collected when crosslinks are created. <br />
    /// Depending on the concrete idents referenced in a block locations are for example line item objects.</remarks>
    int GetTotalNumberOfXrefLocations(bool hidden);
}
