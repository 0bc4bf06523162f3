/*
 * Data contracts for a progress report: a code, a message, a percentage and an optional value
 * whose one member is a lock time.
 */
using System.Runtime.Serialization;

namespace TransferClientLib
{
    [DataContract]
    public class Progress
    {
        [DataMember(Name = "code")]
        public int Code { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        /// <summary>
        /// Because it is optional, a report without a value member deserializes with Value left
        /// null.
        /// </summary>
        [DataMember(Name = "value", IsRequired = false)]
        public ValueData Value { get; set; }

        [DataMember(Name = "percent")]
        public int Percent { get; set; }
    }

    [DataContract]
    public class ValueData
    {
        [DataMember(Name = "LockTime")]
        public int LockTime { get; set; }
    }
}
