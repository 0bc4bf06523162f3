/*
 * Holds the optimized update times reported for stations in memory and hands them out as one
 * batch. LogInfo appends an entry, and Flush returns everything appended since the previous Flush
 * and then empties the buffer, so each entry is returned once.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal class Logger : ILogger
    {
        public void LogInfo(string name, int number, float updateTime)
        {
            if (name == null) throw new ArgumentNullException("name");

            IOptimizedUpdateTimeDto optimizedStationInfo = new OptimizedUpdateTimeDto(name, number, updateTime);
            buffer.Add(optimizedStationInfo);
        }

        public IEnumerable<IOptimizedUpdateTimeDto> Flush()
        {
            // Copying before clearing keeps the returned list intact after the buffer is reused.
            List<IOptimizedUpdateTimeDto> items = new List<IOptimizedUpdateTimeDto>(buffer);
            buffer.Clear();
            return items;
        }

        private readonly IList<IOptimizedUpdateTimeDto> buffer = new List<IOptimizedUpdateTimeDto>();
    }
}
