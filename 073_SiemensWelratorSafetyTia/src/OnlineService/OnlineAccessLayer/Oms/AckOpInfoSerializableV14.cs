/*
 * Protobuf contract that pairs an instance data block number (tag 1) with an acknowledgement id
 * (tag 2).
 */
using ProtoBuf;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;

[ProtoContract]
public class AckOpInfoSerializableV14
{
    [ProtoMember(1)]
    public int IDbNumber { get; set; }

    [ProtoMember(2)]
    public uint AckId { get; set; }
}
