namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// A modify (or force) job of the test and commissioning server: the values it writes to the data addresses
    /// appended to it.
    /// </summary>
    public interface ITisModifyJob : ITisJob
    {
        bool CheckOverlaps { get; }

        TisResult SetCheckOverlaps(bool checkOverlaps);

        TisResult Append(ITisDataAddress dataAddress, ITisValue value);

        ITisValueList GetValueList(bool replaceValues, out int size);

        TisResult Clone(out ITisModifyJob job, TisResultHandler callback);

        TisResult Replace(ITisModifyJob job);

        TisResult Recreate();
    }
}
