using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// Unit membership of a code block as stored in the PLC content: the unit it belongs to, its
    /// access within the unit (a UnitElementAccess name) and the GUID of its library type.
    /// </summary>
    [XmlInclude(typeof(PlcBlockUnit))]
    public class VelvoTroBlockUnit
    {
        /// <summary>Name of the unit; null when no membership is stored.</summary>
        public string UnitName { get; set; }

        /// <summary>Access of the block in its unit, as the name of a UnitElementAccess value.</summary>
        public string UnitAccess { get; set; }

        /// <summary>GUID of the library type the block derives from; empty when there is none.</summary>
        public string TypeGuid { get; set; }
    }

    /// <summary>
    /// The PLC content's block unit.
    /// </summary>
    public class PlcBlockUnit : VelvoTroBlockUnit
    {
    }
}
