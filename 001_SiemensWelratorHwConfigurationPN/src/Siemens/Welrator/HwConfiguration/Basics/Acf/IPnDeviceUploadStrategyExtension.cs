/*
 * A marker interface with no members; implementing it adds no behaviour.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    public interface IPnDeviceUploadStrategyExtension
    {
    }
}
