/*
 * Declares a Log method that takes no input and returns nothing.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    internal interface IMessageLogger
    {
        void Log();
    }
}
