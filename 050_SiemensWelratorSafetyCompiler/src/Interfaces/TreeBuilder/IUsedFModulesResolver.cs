/*
 * Resolves a tree node to its F-modules, returned as one IFModules object rather than a sequence.
 */
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder
{
    internal interface IUsedFModulesResolver
    {
        IFModules ResolveFModules(IFNode fNode);
    }
}
