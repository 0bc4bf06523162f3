/*
 * Defines the XML shape read by ShsCalculationsDataSource: a root holding ShsModuleCalculation
 * elements, each keyed by space-separated safety system versions and a PROFIsafe mode, and each
 * carrying its SHS entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource
{
    public sealed class ShsActualCalculationsShsModuleCalculation
    {
        /// <summary>
        /// Computed on each read and never serialized; an attribute value of "A B" yields the list
        /// ["A", "B"].
        /// </summary>
        [XmlIgnore]
        public List<string> SafetySystemVersionList { get { return SafetySystemVersions.Split(' ').ToList(); } }

        [XmlArrayItem(IsNullable = false)]
        public List<ShsEntry> ShsEntries { get; set; }

        [XmlAttribute]
        public string SafetySystemVersions { get; set; }

        [XmlAttribute]
        public ProfisafeMode ProfisafeMode { get; set; }

        /// <summary>
        /// XmlSerializer calls this by naming convention and leaves ShsEntries out when the list is
        /// null or empty.
        /// </summary>
        public bool ShouldSerializeShsEntries()
        {
            return ShsEntries != null && ShsEntries.Count > 0;
        }
    }

    public class ShsActualCalculations
    {
        [XmlElement(ElementName = "ShsModuleCalculation")]
        public List<ShsActualCalculationsShsModuleCalculation> Items { get; set; }
    }
}
