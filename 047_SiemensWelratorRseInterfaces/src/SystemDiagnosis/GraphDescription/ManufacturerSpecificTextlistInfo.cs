using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>A manufacturer's error text list: the areas of the diagnosis data it explains, and how its text numbers are hashed.</summary>
    public class ManufacturerSpecificTextlistInfo : TextListInfo
    {
        private readonly List<ManufacturerSpecificArea> m_Areas = new List<ManufacturerSpecificArea>();

        public ReadOnlyCollection<ManufacturerSpecificArea> ManufacturerSpecificArea => m_Areas.AsReadOnly();

        public HashEntry HashEntry { get; set; }

        public void AddArea(ManufacturerSpecificArea area)
        {
            m_Areas.Add(area);
        }
    }
}
