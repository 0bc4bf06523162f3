/*
 * Protobuf wrapper whose DateTime is written in the well-known Timestamp format instead of
 * protobuf-net's default DateTime encoding.
 */
using System;
using ProtoBuf;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;

[ProtoContract]
public class DateTimeSerializableV19
{
    [ProtoMember(1, DataFormat = DataFormat.WellKnown)]
    public DateTime DateTimeValue { get; set; }
}
