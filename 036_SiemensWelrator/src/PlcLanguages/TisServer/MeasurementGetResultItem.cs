/*
 * Read-only record of one measurement entry: an identifier, a job name, a number and two time
 * values, all set once in the constructor.
 */
namespace Siemens.Welrator.PlcLanguages.TisServer
{
    public class MeasurementGetResultItem
    {
        public uint Rid { get; private set; }

        public string JobName { get; private set; }

        public uint Number { get; private set; }

        /// <summary>
        /// Both time values are kept as the unsigned 64-bit numbers passed in, with no unit
        /// conversion here.
        /// </summary>
        public ulong ActivationTime { get; private set; }

        public ulong SavingTime { get; private set; }

        public MeasurementGetResultItem(
            uint rid,
            string jobName,
            uint number,
            ulong activationTime,
            ulong savingTime)
        {
            this.Rid = rid;
            this.JobName = jobName;
            this.Number = number;
            this.ActivationTime = activationTime;
            this.SavingTime = savingTime;
        }
    }
}
