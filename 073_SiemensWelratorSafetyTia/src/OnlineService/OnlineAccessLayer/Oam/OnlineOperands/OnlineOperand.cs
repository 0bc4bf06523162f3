namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    public class OnlineOperand<T1, T2>
    {
    }
}
