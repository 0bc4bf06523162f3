namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType
{
    public interface ICommunicationTypesProvider
    {
    }
}
