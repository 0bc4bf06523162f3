using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    /// <summary>
    /// Collects one entry per station as name, number and the update time set.
    /// </summary>
    internal interface ILogger
    {
        void LogInfo(string name, int number, float updateTime);

        /// <summary>
        /// Return all log infos as DTO.
        /// After flushing there a no infos in the logging information.
        /// </summary>
        IEnumerable<IOptimizedUpdateTimeDto> Flush();
    }
}
