/*
 * Maps a DateTime to a freshly created DateTimeSerializableV19 and back, and lets the base class
 * turn that object into bytes with the protobuf-based OnlinePersistanceSerializer.
 */
using System;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal class DateTimeUtcConverter : DataConverterBase<DateTime, DateTimeSerializableV19>
    {
        private readonly Func<DateTimeSerializableV19> m_SerializableCreator;
        public DateTimeUtcConverter(Func<DateTimeSerializableV19> serializableCreator, OnlinePersistanceSerializer<DateTimeSerializableV19> persistanceSerializer)
            : base(persistanceSerializer)
        {
            m_SerializableCreator = serializableCreator;
        }

        protected override DateTimeSerializableV19 ConvertToSerializableObject(DateTime dotNetDateTime, bool consistentUploadEnabled)
        {
            // Each conversion gets a new instance from the injected factory, and the DateTime is
            // stored as it is, with no change to its value or kind.
            var result = m_SerializableCreator();
            result.DateTimeValue = dotNetDateTime;
            return result;
        }

        protected override DateTime OnConvertToBlObject(DateTimeSerializableV19 serializableDateTime)
        {
            return serializableDateTime.DateTimeValue;
        }
    }
}
