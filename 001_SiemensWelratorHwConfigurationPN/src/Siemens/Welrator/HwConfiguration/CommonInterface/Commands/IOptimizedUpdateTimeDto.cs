namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    public interface IOptimizedUpdateTimeDto
    {
    }
}
