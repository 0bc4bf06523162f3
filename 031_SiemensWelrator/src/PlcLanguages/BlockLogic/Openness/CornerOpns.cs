/*
 * Reads and writes the XPos and YPos attributes of a Corner XML element. CornerOpns.Import creates
 * the holder and hands the reader to CornerAttributeOpns.Import, which reads the current node's
 * attributes with GetAttribute, so the reader does not move. Each coordinate has its own defined
 * flag, set only when the attribute is present, non-empty and parses as an int. CornerOpns.Export
 * opens the Corner element, lets CornerAttributeOpns.Export write the defined coordinates as
 * attributes, then closes the element.
 */
using System;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Automation.Opns.Mapper;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.Utilities;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Class corner
    /// </summary>
    public class CornerOpns
    {
        #region Properties

        /// <summary>
        /// Export passes this straight on, so a null value makes the attribute Export throw
        /// ArgumentNullException for "cornerAttributeOpns".
        /// </summary>
        public CornerAttributeOpns Attributes { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Imports the <see cref="CornerOpns"/> with <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        public static CornerOpns Import(System.Xml.XmlReader xmlReader)
        {
            CornerOpns cornerOpns = new CornerOpns();            
            // No null check is needed here, because the attribute Import rejects a null reader.
            cornerOpns.Attributes= CornerAttributeOpns.Import(xmlReader);
           
            return cornerOpns;
        }

        /// <summary>
        /// Exports the <see cref="CornerOpns"/> via the given <see cref="XmlWriter"/> object.        
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="cornerOpns">The corner opns.</param>
        public static void Export(System.Xml.XmlWriter xmlWriter, CornerOpns cornerOpns)
        {
            #region Pre-Conditions

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (cornerOpns == null)
            {
                throw new ArgumentNullException("cornerOpns");
            }

            #endregion

            xmlWriter.WriteStartElement("Corner");
            // This must run right after WriteStartElement, since XmlWriter only accepts attributes
            // before any content of the element.
            CornerAttributeOpns.Export(xmlWriter, cornerOpns.Attributes);
            xmlWriter.WriteEndElement();
        } 
        #endregion
    }

    /// <summary>
    /// Class <see cref="CornerAttributeOpns">to Corner.</see>
    /// </summary>
    public class CornerAttributeOpns
    {
        public int XPos { get; set; }
        /// <summary>
        /// The flag separates an explicit XPos="0" from a missing attribute; both leave XPos at 0,
        /// but only the first is written back on export.
        /// </summary>
        public bool IsXPosDefined { get; set; }
        public int YPos { get; set; }
        public bool IsYPosDefined { get; set; }

        /// <summary>
        /// Imports the <see cref="CornerAttributeOpns"/> with <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        public static CornerAttributeOpns Import(System.Xml.XmlReader xmlReader)
        {
            #region Pre-Conditions
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            #endregion
            CornerAttributeOpns cornerAttributeOpns = new CornerAttributeOpns();
            // A missing attribute returns null and an empty one returns "", and both skip parsing,
            // leaving the coordinate undefined rather than raising an error.
            string attributeValue = xmlReader.GetAttribute("XPos");
            if (!string.IsNullOrEmpty(attributeValue))
            {
                int attributeIntValue;
                // For example, "12" gives XPos 12 with the flag set, while "12.5" or "abc" fails
                // TryParse and goes to the wrong-type error.
                if (int.TryParse(attributeValue, out attributeIntValue))
                {
                    cornerAttributeOpns.XPos = attributeIntValue;
                    cornerAttributeOpns.IsXPosDefined = true;
                }
                else
                {
                    //message : Can not convert attribute {0} value '{1}' to type '{2}' in '{3}'.
                    OpnsStaticHelper2.ThrowWrongTypeException("XPos", typeof(int).ToString(), attributeValue, string.Empty);
                }
            }

            attributeValue = xmlReader.GetAttribute("YPos");
            if (!string.IsNullOrEmpty(attributeValue))
            {
                int attributeIntValue;
                if (int.TryParse(attributeValue, out attributeIntValue))
                {
                    cornerAttributeOpns.YPos = attributeIntValue;
                    cornerAttributeOpns.IsYPosDefined = true;
                }
                else
                {
                    //message : Can not convert attribute {0} value '{1}' to type '{2}' in '{3}'.
                    OpnsStaticHelper2.ThrowWrongTypeException("YPos", typeof(int).ToString(), attributeValue, string.Empty);
                }
            }

            // Both coordinates are read independently, so a corner may come back with only one of
            // them defined.
            return cornerAttributeOpns;
        }

        /// <summary>
        /// Exports the <see cref="CornerAttributeOpns"/> via the given <see cref="XmlWriter"/> object.        
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="cornerAttributeOpns">The corner attribute opns.</param>
        public static void Export(System.Xml.XmlWriter xmlWriter, CornerAttributeOpns cornerAttributeOpns)
        {
            #region Pre-Conditions
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (cornerAttributeOpns == null)
            {
                throw new ArgumentNullException("cornerAttributeOpns");
            }
            #endregion

            // Only defined coordinates are written, so an imported corner exports the same
            // attributes it was read with.
            if (cornerAttributeOpns.IsXPosDefined)
            {
                xmlWriter.WriteAttributeString("XPos", cornerAttributeOpns.XPos.ToString());
            }

            if (cornerAttributeOpns.IsYPosDefined)
            {
                xmlWriter.WriteAttributeString("YPos", cornerAttributeOpns.YPos.ToString());
            }
        } 
    }
}
