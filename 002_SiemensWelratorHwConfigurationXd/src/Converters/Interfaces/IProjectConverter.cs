/*
 * Public contract for running a project conversion through a single parameterless call that
 * returns nothing.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters.Interfaces
{
    public interface IProjectConverter
    {
        void Convert();
    }
}
