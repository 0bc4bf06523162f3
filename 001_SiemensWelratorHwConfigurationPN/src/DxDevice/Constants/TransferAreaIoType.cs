namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Constants
{
    /// <summary>Direction of a transfer area of direct data exchange, seen from its CPU: a receiver gets input data, a sender puts out output data.</summary>
    public enum TransferAreaIoType
    {
        Unknown = 0,
        Input = 1,
        Receiver = 1,
        Output = 2,
        Sender = 2,
        InputOutput = 3,
        OutputInput = 4
    }
}
