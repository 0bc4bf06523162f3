namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    /// <summary>
    /// The modes a library import stores in a block's make data sequence index (IMakeData.SeqIndex): set as the
    /// result of a make, or a freeze the user forced. Only stored; numbered in order from 0.
    /// </summary>
    internal enum MakeDataModes : ushort
    {
        FiniteStateMachine_SetAsResultOfMake = 0,
        FiniteStateMachine_UserForcedFreeze = 1,
    }
}
