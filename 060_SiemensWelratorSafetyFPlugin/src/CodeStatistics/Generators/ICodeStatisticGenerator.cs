/*
 * Generator contract that produces statistics from a whole coded tree; it is IDisposable, so
 * callers dispose it after use.
 */
using System;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.CodeStatistics.Generators
{
    internal interface ICodeStatisticGenerator : IDisposable
    {
        void CreateCodeStatistics(ICodedTree codedTree);
    }
}
