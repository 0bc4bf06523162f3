namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.SafetyAdvancedConversion
{
    public class FailsafeAccessControlProviderImpl
    {
    }
}
