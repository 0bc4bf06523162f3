/*
 * Extends ICategoryBase without new members, giving the delete category its type.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IDeleteCategory : ICategoryBase
    {
    }
}
