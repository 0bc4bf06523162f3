using System.Collections.Generic;
using AlarmData = Siemens.Welrator.AlarmServices.Interfaces.Alarms.AlarmData;

namespace Siemens.Welrator.Lang.BlockInterface.IO.Data.BlockInterface
{
    /// <summary>
    /// The interface data of one entity (a block or type) as the block interface data collector hands it to its
    /// receiver: the block data, the serialized part and sub parts, the start values, the alarms and the external types
    /// its sub parts name (by sub part index; null when there are none).
    /// </summary>
    public sealed class EntityData
    {
        public EntityData(BlockData blockData, byte[] partData, IList<byte[]> subPartData, byte[] valueData,
                          IList<AlarmData> alarmData, IDictionary<int, string> externalTypes)
        {
            BlockData = blockData;
            PartData = partData;
            SubPartData = subPartData;
            ValueData = valueData;
            AlarmData = alarmData;
            ExternalTypes = externalTypes;
        }

        public BlockData BlockData { get; }

        public byte[] PartData { get; }

        public IList<byte[]> SubPartData { get; }

        public byte[] ValueData { get; }

        public IList<AlarmData> AlarmData { get; }

        public IDictionary<int, string> ExternalTypes { get; }
    }
}
