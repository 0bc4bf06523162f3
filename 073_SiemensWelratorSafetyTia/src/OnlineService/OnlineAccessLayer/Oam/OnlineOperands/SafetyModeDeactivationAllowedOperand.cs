namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    public class SafetyModeDeactivationAllowedOperand
    {
    }
}
