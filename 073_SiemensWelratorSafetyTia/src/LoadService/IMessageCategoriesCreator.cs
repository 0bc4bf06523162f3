/*
 * Creates the delete, load and overwrite categories without arguments. The factory call that
 * creates this object takes the load service data and a generator.
 */
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IMessageCategoriesCreator
    {
        IDeleteCategory CreateDeleteCategory();
        ILoadCategory CreateLoadCategory();
        IOverwriteCategory CreateOverwriteCategory();
    }
}
