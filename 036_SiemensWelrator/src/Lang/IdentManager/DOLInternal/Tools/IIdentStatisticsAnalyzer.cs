using Siemens.Automation.ObjectFrame;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools;
/// <summary>
/// The IdentStatisticsAnalyzer is used to create objects that wrap all idents of
/// one or multiple blocks. This allows caching of the analyzed data in order to
/// facilitate subsequent analysis of blocks that require the same operands.
/// </summary>
public interface IIdentStatisticsAnalyzer
{
    /// <summary>
    /// Creates an <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentStatisticsResult" />-instance for the specified custom structure.
    /// The type might either be a full OB, FB or FC block, a single line item or another entity that can be
    /// used as a code container.
    /// Examples for valid custom structures are: <see cref="T:Siemens.Simatic.PlcLanguages.PLInterface.ICodeItem" />,
    /// <see cref="T:Siemens.Simatic.PlcLanguages.PLInterface.Classic.VELVOTROLineItem" />, or complex OB, FB or FC blocks.
    /// </summary>
    /// <param name="target">A custom structure from which the idents should be extracted.</param>
    /// <returns>An <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentStatisticsResult" />-instance that wraps all idents.</returns>
    /// <remarks>May only be called when ToolboxAccess is TB_READ. To change to that mode use:
    /// TbPLCObject.SetToolboxPreferencesWorkingmodeReadonly()</remarks>
    IIdentStatisticsResult AnalyzeTarget(ICoreObject target);

    /// <summary>
    /// Creates an <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentStatisticsResult" />-instance for the full code container of a specific block.
    /// </summary>
    /// <param name="block">The block for which a code container should be created to analyze its idents.</param>
    /// <returns>An <see cref="T:Siemens.Simatic.Lang.IdentManager.DOLInternal.Tools.IIdentStatisticsResult" />-instance that wraps all idents.</returns>
    /// <remarks>May only be called when ToolboxAccess is TB_READ. To change to that mode use:
    /// TbPLCObject.SetToolboxPreferencesWorkingmodeReadonly()</remarks>
    IIdentStatisticsResult AnalyzeBlock(ICoreObject block);
}
