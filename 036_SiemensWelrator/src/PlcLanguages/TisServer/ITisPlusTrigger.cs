namespace Siemens.Welrator.PlcLanguages.TisServer
{
    using Siemens.Welrator.PlcLanguages.DebugShared;

    /// <summary>
    /// The trigger of a PLUS tis device: the OB context it fires in and its MC7plus code condition.
    /// </summary>
    public interface ITisPlusTrigger : ITisTrigger
    {
        uint OBContext { get; }

        TisResult SetOBContext(uint obContext);

        uint OBEventRID { get; }

        TisResult SetOBEventRID(uint obEventRid);

        TisResult SetTimeInterval(ulong timeInterval);

        TisResult SetMC7PlusCodeCondition(MC7PlusCodeCondition condition);
    }
}
