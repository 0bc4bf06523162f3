#region

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Family;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyLib
{
    /// <summary>
    /// Implementation of XML writing for the internal family library
    /// </summary>
    internal class FamilyLibXmlWriter : XmlWriterBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xmlWriter">XmlWriter Object</param>
        public FamilyLibXmlWriter(XmlWriter xmlWriter) : base(xmlWriter)
        {
        }

        /// <summary>
        /// writes an element node
        /// </summary>
        /// <param name="fLDInternalFamilies">IEnumerable of IFLDInternalFamily</param>
        private void WriteNodeFLDInternalFamilys(IEnumerable<IFLDInternalFamily> fLDInternalFamilies)
        {
            // The using block closes the root element, so the document stays well formed even when
            // a family writer throws.
            using (WriteStartElement("FLDInternalFamilies",
                "http://www.vendor.example/2015/10/BlockLogic/FLDiagram/PartLibProxy/FamilyLib"))
            {
                WriteAttributeString("Version", "V1.0");
                // Null entries are skipped rather than written as empty nodes.
                foreach (IFLDInternalFamily familyInt in fLDInternalFamilies)
                {
                    if (familyInt != null)
                    {
                        WriteNodeFLDInternalFamily(familyInt);
                    }
                }
            }
        }

        /// <summary>
        /// writes FLDInternalFamily node
        /// </summary>
        /// <param name="fLDInternalFamily">FLDInternalFamily</param>
        private void WriteNodeFLDInternalFamily(IFLDInternalFamily fLDInternalFamily)
        {
            var xmlWriter = new FamilyXmlWriter(XmlWriter);
            // The false flag is passed unchanged to the family writer for every family in the
            // library.
            xmlWriter.WriteFLDInternalFamily(fLDInternalFamily, false);
        }

        /// <summary>
        /// writes Xml content of FLDInternalFamilies element into XmlWriter of this instance 
        /// </summary>
        /// <param name="fLDInternalFamilies">FLDInternalFamilies dictionary</param>
        /// <returns>true if successfull</returns>
        public bool WriteFLDInternalFamilys(IEnumerable<IFLDInternalFamily> fLDInternalFamilies)
        {
            // The result is always true; failures surface only as exceptions.
            bool retVal = true;

            if (fLDInternalFamilies == null)
            {
                throw new System.ArgumentNullException("fLDInternalFamilies");
            }

            WriteNodeFLDInternalFamilys(fLDInternalFamilies);

            return retVal;
        }
    }
}
