/*
 * Declares an empty interface that gives its implementers no members.
 */
namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    public interface INoDilFactoryBase
    {
    }
}
