/*
 * SetCodedTree and RemoveCodedTree come as a pair, while SetFinishedCodedTree also passes the
 * F-CPU; UsedImplicitly marks use that static analysis cannot see.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Interface.Compiler;

[UsedImplicitly]
internal interface IFNeedsCodedTree
{
    void SetCodedTree(ICodedTree codedTree);
    void RemoveCodedTree();
    void SetFinishedCodedTree(ICodedTree codedTree, IFCpu fCpu);
}
