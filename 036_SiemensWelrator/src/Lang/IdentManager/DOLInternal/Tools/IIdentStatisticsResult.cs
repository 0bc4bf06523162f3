using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;
/// <summary>
/// Provides basic statistical information about all idents (i.e. tag and constant references) that are referenced
/// by one or multiple blocks. Acutal idents can be retrieved by specifying a concrete <see cref="T:System.Type" /> (e.g. <see cref="T:Siemens.Simatic.PlcLanguages.PLInterface.Classic.VELVOTROPrgTempVar" />)
/// </summary>
public interface IIdentStatisticsResult
{
    /// <summary>
    /// Gets the total number of idents of all types that are being used by all blocks.
    /// </summary>
    /// <returns>The total number of idents of all types.</returns>
    int GetTotalIdentCount();

    /// <summary>
    /// Gets a list of all types containing idents that are being used by blocks.
    /// </summary>
    /// <returns>A list with the types of all found idents.</returns>
    IEnumerable<System.Type> GetAvailableIdentTypes();

    /// <summary>
    /// Gets <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentTypeStatisticsSummary" /> for a concrete <see cref="T:System.Type" />
    /// (e.g. <see cref="T:Siemens.Simatic.PlcLanguages.Ident.OperandTempVar" /> or <see cref="T:Siemens.Simatic.PlcLanguages.Ident.OperandType" />)
    /// </summary>
    /// <param name="identType">The type of ident for which the statistics should be created.</param>
    /// <returns>An <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentTypeStatisticsSummary" />-instance for the specified type.</returns>
    IIdentTypeStatisticsSummary GetStatisticsForType(System.Type identType);

    /// <summary>
    /// Gets the blocks for which this statistical instance was created.
    /// </summary>
    /// <returns>An enumeration of <see cref="T:Siemens.Automation.ObjectFrame.ICoreObject" />.</returns>
    IEnumerable<ICoreObject> GetAnalyzedBlocks();

    /// <summary>
    /// Gets an <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentBlockStatistics" />-instance for any block for which this statistical result was created.
    /// </summary>
    /// <param name="block">The specific block for which the statistical instance should be retrieved.</param>
    /// <returns>An <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentBlockStatistics" />-instance wrapping all statistical information for a specific block.</returns>
    IIdentBlockStatistics GetStatisticsForBlock(ICoreObject block);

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
