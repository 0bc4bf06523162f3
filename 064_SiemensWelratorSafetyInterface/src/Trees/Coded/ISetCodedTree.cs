/*
 * Assigns a coded tree to an implementing object through a single setter method.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    interface ISetCodedTree
    {
        void SetCodedTree(ICodedTree codedTree);
    }
}
