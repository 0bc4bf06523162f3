namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness
{
    public interface IPriorityProvider
    {
    }
}
