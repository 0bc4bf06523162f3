/*
 * Handles the AutomaticTyped XML element, whose data sits entirely in attributes that
 * AutomaticTypedAttributesOpns reads and writes. Import builds a holder from the reader's current
 * element, and Export writes it back as an AutomaticTyped element. Create registers the Name of
 * each holder in a list on an exchange part, as a template type with the FLG_AN_AUTOTEMPL flag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FBDImpl.OpennessInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class AutomaticTypedOpns
    {
        #region Properties

        public AutomaticTypedAttributesOpns Attributes
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// There is no null check on xmlReader here; the attribute import receives the reader
        /// exactly as passed.
        /// </summary>
        public static AutomaticTypedOpns Import(XmlReader xmlReader, string parentUId = "")
        {
            AutomaticTypedOpns automaticTypedOpns = new AutomaticTypedOpns();
            automaticTypedOpns.Attributes = AutomaticTypedAttributesOpns.Import(xmlReader, parentUId);

            return automaticTypedOpns;
        }

        internal static void Create(IList<AutomaticTypedOpns> iList, IExchangePartEOM newPart)
        {
            if (iList == null)
            {
                throw new ArgumentNullException("iList");
            }

            if (newPart == null)
            {
                throw new ArgumentNullException("newPart");
            }

            // Adds one template type for each entry, in list order and named by its
            // Attributes.Name; an empty list adds none, and duplicate names are passed on
            // unchanged.
            foreach (AutomaticTypedOpns automaticTyped in iList)
            {
                newPart.AddTemplateType(automaticTyped.Attributes.Name,
                    FlgAnConstants.FLG_AN_AUTOTEMPL, true);
            }
        }

        /// <exception cref="System.ArgumentNullException">First parameter is null</exception>
        /// <exception cref="System.ArgumentNullException">Third parameter is null</exception>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, AutomaticTypedOpns automaticTyped, ProgrammingLanguage language = ProgrammingLanguage.Sfc)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (automaticTyped == null)
            {
                throw new ArgumentNullException("automaticTyped");
            }

            // The element is always named AutomaticTyped and gets no child content, only the
            // attributes written by AutomaticTypedAttributesOpns.
            xmlWriter.WriteStartElement("AutomaticTyped");
            AutomaticTypedAttributesOpns.Export(xmlWriter, automaticTyped.Attributes);
            xmlWriter.WriteEndElement();
        }

        #endregion
    }
}
