namespace Siemens.Welrator.OpcUa.BusinessLogic.Services
{
    public interface IFeedbackDisplayerService
    {
    }
}
