/*
 * Declares a task, also an ITaskName, that runs a coded identification calculation on a coded
 * tree.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
    internal interface ICodedIdentificationTask : ITaskName
    {
        void Calculate(ICodedTree codedTree);
    }
}
