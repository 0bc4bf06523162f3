using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.BT.Database.Interface
{
    /// <summary>A PLC tag table as the HMI reads it: its name and its tags.</summary>
    public class TagTableData : ICoreData
    {
        public string Name { get; set; }

        public List<TagData> Children { get; } = new List<TagData>();
    }
}
