/*
 * Declares the factory that builds the statistics pipeline: a stream for a file name, a CSV output
 * written to that stream, and generators that write into an output.
 */
using System.IO;
using Siemens.Welrator.Safety.FPlugin.CodeStatistics.Generators;
using Siemens.Welrator.Safety.FPlugin.CodeStatistics.Output;

namespace Siemens.Welrator.Safety.FPlugin.CodeStatistics.Factory
{
    internal interface ICodeStatisticGenerationFactory
    {
        /// <summary>
        /// Both generator factories take the output they write to, and the CSV output takes a
        /// stream, so build the stream first, then the output, then the generators.
        /// </summary>
        ICodeStatisticGenerator CreateMacroUsageCodeStatisticGenerator(IStatisticOutput output);
        ICodeStatisticGenerator CreateBlockCallsCodeStatisticGenerator(IStatisticOutput output);
        IStatisticOutput CreateStatisticOutputCSV(Stream stream);
        Stream CreateFileStream(string fullFileName);
    }
}
