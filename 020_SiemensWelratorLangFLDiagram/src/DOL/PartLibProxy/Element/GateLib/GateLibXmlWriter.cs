/*
 * Serializes a sequence of internal gates as one FLDInternalGates element in the gate library
 * namespace, marked with Version V1.0, an attribute GateLibXmlReader accepts.
 * WriteFLDInternalGates rejects a null sequence and then writes the element, and each gate inside
 * it is written by a fresh GateXmlWriter on the same XmlWriter.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.GateLib
{
    /// <summary>
    /// Class which implements all methods to write xml data
    /// </summary>
    class GateLibXmlWriter : XmlWriterBase
    {
        /// <summary>
        /// Initializes a new instance of the <cref>GateLibXmlWriter</cref> class.
        /// </summary>
        public GateLibXmlWriter(XmlWriter xmlWriter) : base(xmlWriter)
        {
        }

        private void WriteNodeFLDInternalGates(IEnumerable<PlcLanguages.BlockLogic.FLDiagram.PartLibProxy.IFLDInternalGate> fLDInternalGates)
        {
            // The object returned by WriteStartElement is disposed when the block ends, after
            // every gate has been written as content.
            using (WriteStartElement("FLDInternalGates", "http://www.siemens.com/2015/10/Welrator/BlockLogic/FLDiagram/PartLibProxy/GateLib"))
            {
                WriteAttributeString("Version", "V1.0");
                foreach (var fLDInternalGate in fLDInternalGates)
                {
                    // Null entries are skipped, so a sequence holding only nulls yields an element
                    // with no gate children.
                    if(fLDInternalGate != null) { 
                        WriteNodeFLDInternalGate(fLDInternalGate);
                    }
                }
            }
        }
        
        private void WriteNodeFLDInternalGate(PlcLanguages.BlockLogic.FLDiagram.PartLibProxy.IFLDInternalGate fLDInternalGate)
        {
            Gate.GateXmlWriter fLDInternalGateXmlWriter = new Gate.GateXmlWriter(this.XmlWriter);
            fLDInternalGateXmlWriter.WriteFLDInternalGate(fLDInternalGate, false);
        }
        
        public bool WriteFLDInternalGates(IEnumerable<PlcLanguages.BlockLogic.FLDiagram.PartLibProxy.IFLDInternalGate> fLDInternalGates)
        {
            // No step changes success, so the method returns true whenever it does not throw.
            bool success = true;
            if(fLDInternalGates == null)
            {
                throw new ArgumentNullException("fLDInternalGates");
            }
            
            WriteNodeFLDInternalGates(fLDInternalGates);

            return success;
        }
    }
}
