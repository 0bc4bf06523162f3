namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The older version's object type of a block's print data (IFBlockPrintData its attributes), which the convert copies
    /// to the classic print data of the block's information.
    /// </summary>
    public static class FBlockPrintData
    {
    }
}
