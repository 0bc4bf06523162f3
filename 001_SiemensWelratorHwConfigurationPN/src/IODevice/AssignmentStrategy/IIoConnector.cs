namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy
{
    /// <summary>A connector of an interface to an IO system, as the assignment strategy sees it (controller or device side).</summary>
    internal interface IIoConnector
    {
    }
}
