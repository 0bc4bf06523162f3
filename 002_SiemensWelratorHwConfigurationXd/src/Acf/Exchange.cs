/*
 * Exchange holds no state and has only an empty constructor.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    internal class Exchange
    {
        public Exchange()
        {
        }
    }
}
