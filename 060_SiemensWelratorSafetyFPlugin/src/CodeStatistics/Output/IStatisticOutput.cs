/*
 * Statistics sink that takes each row as a string array and has separate flush, finish and dispose
 * steps.
 */
using System;

namespace Siemens.Welrator.Safety.FPlugin.CodeStatistics.Output
{
    internal interface IStatisticOutput : IDisposable
    {
        void AddLine(params string[] line);

        void Flush();

        void FinishWriting();
    }
}
