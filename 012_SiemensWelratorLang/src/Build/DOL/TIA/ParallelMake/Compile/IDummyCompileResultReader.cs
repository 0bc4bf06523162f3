using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile
{
    /// <summary>
    /// The messages a dummy compile recorded, each as its message id and parameters, by severity.
    /// </summary>
    internal interface IDummyCompileResultReader
    {
        IEnumerable<Tuple<string, object[]>> Errors { get; }

        IEnumerable<Tuple<string, object[]>> Warnings { get; }

        IEnumerable<Tuple<string, object[]>> Infos { get; }
    }
}
