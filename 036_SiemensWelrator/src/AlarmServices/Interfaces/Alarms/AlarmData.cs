using System.Collections.Generic;

namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>
    /// The alarm data of one block-interface member that the block's data collector hands on: the member id, the member path and the alarm number.
    /// </summary>
    public class AlarmData
    {
        public AlarmData(string memberId, IList<string> nameParts, uint alarmId)
        {
            MemberId = memberId;
            NameParts = nameParts;
            AlarmId = alarmId;
        }

        /// <summary>Null when the alarm has no member id.</summary>
        public string MemberId { get; }

        public IList<string> NameParts { get; }

        public uint AlarmId { get; }
    }
}
