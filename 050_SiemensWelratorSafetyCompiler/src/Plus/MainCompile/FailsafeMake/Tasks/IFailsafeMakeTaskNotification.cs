/*
 * PreTask and PostTask take the same four arguments, so an implementation receives the task
 * definition, F program, plain trees and coded tree in both calls.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Tasks {
  internal interface IFailsafeMakeTaskNotification {
    void PreTask(FailsafeMakeTaskDefinition taskDefinition, IFProgram fProgram, IEnumerable<IPlainTree> plainTrees, ICodedTree codedTree);
    void PostTask(FailsafeMakeTaskDefinition taskDefinition, IFProgram fProgram, IEnumerable<IPlainTree> plainTrees, ICodedTree codedTree);
  }
}
