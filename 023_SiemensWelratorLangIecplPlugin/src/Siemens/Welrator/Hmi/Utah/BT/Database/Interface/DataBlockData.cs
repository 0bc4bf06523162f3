using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.BT.Database.Interface
{
    /// <summary>A data block as the HMI reads it: its name, kind, scope and members.</summary>
    public class DataBlockData : ICoreData
    {
        public string Name { get; set; }

        public bool SupportsGenericAddressing { get; set; }

        public string Scope { get; set; }

        public string BlockType { get; set; }

        public List<DataBlockTagData> Children { get; } = new List<DataBlockTagData>();
    }
}
