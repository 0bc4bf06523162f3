using System.Collections.Generic;
using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The units whose code handles a controller event, as stored in the PLC content.
    /// </summary>
    [XmlInclude(typeof(PlcUnitEvent))]
    public class VelvoTroUnitEvent
    {
        /// <summary>True when the event belongs to the controller itself.</summary>
        public bool IsPlcEvent { get; set; }

        /// <summary>Names of the units of the event's handlers, each once.</summary>
        public HashSet<string> Units { get; set; }
    }

    /// <summary>
    /// The PLC content's unit event.
    /// </summary>
    public class PlcUnitEvent : VelvoTroUnitEvent
    {
    }
}
