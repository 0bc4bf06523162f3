namespace Siemens.Welrator.Safety.OpcUa.Shared.Interface
{
    public class PrintDataChecker
    {
    }
}
