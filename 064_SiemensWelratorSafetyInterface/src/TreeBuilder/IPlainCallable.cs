/*
 * Describes a call target: the called IFCodeBlock, an optional instance data block or
 * multi-instance member, each guarded by its Has flag, and the IFNode calls listed by
 * AllCallsOfCallable.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal interface IPlainCallable
    {
        IFCodeBlock CalledCodeBlock { get; }

        bool HasInstanceDataBlock { get; }
        IFInstanceDataBlock InstanceDataBlock { get; }

        bool HasMultiInstance { get; }
        IFDataMember MultiInstance { get; }

        System.Collections.Generic.IEnumerable<Nodes.IFNode> AllCallsOfCallable { get; }
        string Name { get; }
    }
}
