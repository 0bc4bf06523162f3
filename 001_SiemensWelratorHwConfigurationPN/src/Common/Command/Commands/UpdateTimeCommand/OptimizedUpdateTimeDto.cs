/*
 * Immutable record of one station whose update time was set: its name, its station number and the
 * new update time. The constructor rejects both null and empty names with ArgumentNullException.
 */
using System;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    public class OptimizedUpdateTimeDto : IOptimizedUpdateTimeDto
    {
        public string NameOfDevice { get; }

        public int StationNumber { get; }

        public float OptimizedUpdateTime { get; }

        public OptimizedUpdateTimeDto(string nameOfDevice, int stationNumber, float optimizedUpdateTime)
        {
            if (string.IsNullOrEmpty(nameOfDevice))
                throw new ArgumentNullException(nameof(nameOfDevice));

            NameOfDevice = nameOfDevice;
            StationNumber = stationNumber;
            OptimizedUpdateTime = optimizedUpdateTime;
        }
    }
}
