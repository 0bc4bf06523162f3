/*
 * Declares registration of cover data on a coded tree, generic over the cover instance type T. It
 * can register all schemata, all instances for given plain trees, or one instance with its schema
 * for a runtime group.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals
{
    internal interface ICoverCodedTreeRegistration<T>
    {
        void RegisterAllCoverSchemataOnCodedTree(ICodedTree codedTree);

        void RegisterAllCoverInstancesOnCodedTree(ICodedTree codedTree, IEnumerable<IPlainTree> plainTrees);

        void RegisterCoverInstanceAndSchemaOnCodedTreeFor(T coverInstance, ICodedTree codedTree, IFRuntimegroup runtimegroup);
    }
}
