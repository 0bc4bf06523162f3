namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo
{
    /// <summary>
    /// How duplicated or gapped UIds are repaired. For UIds 3, 7, 9, RenumberUIds gives 1, 2, 3.
    /// </summary>
    enum RepairUIdsAlgoKind
    {
        /// <summary>
        /// Renumbers all existing UIds starting with one with no gaps in between and following the order of the UIds that are assigned in the serilaized xml
        /// </summary>
        RenumberUIds,

        /// <summary>
        /// Only Fills gaps in UId numeration if any are present
        /// </summary>
        FillUIdGaps,
    }
}
