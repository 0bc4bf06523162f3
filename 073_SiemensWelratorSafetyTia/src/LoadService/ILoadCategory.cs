/*
 * Extends ICategoryBase without new members, giving the load category its type.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ILoadCategory : ICategoryBase
    {
    }
}
