namespace Siemens.Welrator.Safety.Interface.Common.ConnectionRules
{
    public interface IFailsafeConnectionRulesLAD
    {
    }
}
