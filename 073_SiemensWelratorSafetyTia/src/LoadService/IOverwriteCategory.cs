/*
 * Extends ICategoryBase without new members, giving the overwrite category its type.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IOverwriteCategory : ICategoryBase
    {
    }
}
