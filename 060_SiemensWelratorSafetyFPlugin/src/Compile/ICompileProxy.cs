/*
 * Compile proxy that is an IDlc and also receives failsafe-make task notifications.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Tasks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.Compile
{
    internal interface ICompileProxy : IDlc, IFailsafeMakeTaskNotification
    {
        /// <summary>
        /// For a working context and an F-CPU, CreateTrees returns the plain trees and the coded
        /// tree together in one tuple; it also takes a task definition and a bool flag whose names
        /// refer to cancelling.
        /// </summary>
        Tuple<IEnumerable<IPlainTree>, ICodedTree> CreateTrees(IWorkingContext viewWorkingContext, IFCpu fCpu, FailsafeMakeTaskDefinition compileCancelDefinition, bool cancelAfterDefintion);
    }
}
