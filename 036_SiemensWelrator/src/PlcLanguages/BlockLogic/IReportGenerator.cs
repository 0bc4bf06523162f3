using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Generates the report the information in the source and target object list
    /// </summary>
    public interface IReportGenerator
    {
        /// <summary>
        /// Pairs compare results with source and target lists into edit scripts; the lists line up
        /// with the result entries.
        /// </summary>
        IList<IEditScript> Generate(IList<ResultEntry> results, IList<IBaseComparison> source, IList<IBaseComparison> target);
    }
}
