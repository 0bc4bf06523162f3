/*
 * RId outcomes: Ok at zero, then missing slots, invalid slots, duplicated RIds.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    internal enum RIdConsistencyState
    {
        Ok = 0,
        MissingSlots = 1,
        InvalidSlots = 2,
        DuplicatedRIds  = 3,
    }
}
