namespace Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions
{
    public class UaInstance
    {
    }
}
