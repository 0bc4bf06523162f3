namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis lstack element of the PLC languages.
    /// </summary>
    public interface ITisLStackElement
    {
        Block BlockType { get; }

        int BlockNumber { get; }

        int Offset { get; }

        ITisValue GetValue(ITisDataAddress dataAddress);
    }
}
