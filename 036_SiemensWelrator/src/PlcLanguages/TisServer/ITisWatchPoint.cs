namespace Siemens.Welrator.PlcLanguages.TisServer
{
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    /// <summary>
    /// The tis watch point of the PLC languages.
    /// </summary>
    public interface ITisWatchPoint
    {
        TisResult AppendValue(ITisDataAddress dataAddress, out ITisValue value);

        RegisterMask GetRegisterMask();

        TisResult SetRegisterMask(RegisterMask registerMask);

        TisResult GetRegisterValue(RegisterMask registerMask, out ITisValue value);

        ITisCodeAddress GetCodeAddress();

        void Detach();
    }
}
