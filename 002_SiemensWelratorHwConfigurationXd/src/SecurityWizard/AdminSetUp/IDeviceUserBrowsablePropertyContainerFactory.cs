

/*
 * Declares the parameterless factory of device user browsable property containers.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IDeviceUserBrowsablePropertyContainerFactory
    {
        IDeviceUserBrowsablePropertyContainer CreateDeviceUserBrowsablePropertyContainer();
    }
}
