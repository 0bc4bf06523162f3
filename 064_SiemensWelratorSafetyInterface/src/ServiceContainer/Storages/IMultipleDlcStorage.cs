/*
 * An internal interface that adds no members to IStorage and is visible only within its assembly.
 */
namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
    internal interface IMultipleDlcStorage : IStorage
    {
    }
}
