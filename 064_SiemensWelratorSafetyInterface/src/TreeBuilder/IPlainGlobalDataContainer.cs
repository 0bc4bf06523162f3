/*
 * Extends the persistable storage with the callables and global accesses gathered for a block.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal interface IPlainGlobalDataContainer : IPlainGlobalDataStorage
    {
        IPlainCallables Callables { get; }
        IPlainGlobalAccesses PlainGlobalAccesses { get; }
    }
}
