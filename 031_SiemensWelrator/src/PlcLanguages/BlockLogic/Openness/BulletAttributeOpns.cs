using System;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class represents the Attribute @BulletAttribute. It does contain the properties it itself.
    /// </summary>
    public class BulletAttributeOpns
    {
        #region properties
        /// <summary>
        /// Gets or sets UId of BulletAttribute tag.
        /// </summary>
        public int UId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets XPos attribute of BulletAttribute tag.
        /// </summary>
        public int XPos
        {
            get;
            set;
        }

        /// <summary>
        /// Tells, if the property XPos is defined
        /// </summary>
        public bool IsXPosDefined
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets YPos attribute of BulletAttribute tag.
        /// </summary>
        public int YPos
        {
            get;
            set;
        }

        /// <summary>
        /// Tells, if the property YPos is defined
        /// </summary>
        public bool IsYPosDefined
        {
            get;
            set;
        }

        #endregion

        #region static methods
        /// <summary>
        /// Imports the BulletAttribute <see cref="XmlReader"/> object.
        /// </summary>
        /// <param name="xmlReader"><see cref="XmlReader"/> object.</param>
        /// <returns><see cref="BulletAttributeOpns"/> object.</returns>
        public static BulletAttributeOpns Import(XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // Returned as-is only after UId is found; XPos and YPos stay 0 and undefined when
            // their attributes are absent.
            BulletAttributeOpns bulletAttributeOpns = new BulletAttributeOpns();
            string context = string.Empty;
            bool isMandatoryAttributeFound = false;
            int uId = 0;
            // UId is the only mandatory attribute here; isMandatoryAttributeFound tells whether it
            // was present, and uId keeps 0 when it was not.
            GeneralAttributesOpns.Import(xmlReader, string.Empty, ref isMandatoryAttributeFound, ref uId);
            if (!isMandatoryAttributeFound)
            {
                // Context is still empty at this point, because no UId is known to name the
                // failing element.
                throw new Automation.CommonServices.UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_MissingMandatoryAttribute",
                    new List<Automation.Basics.MultilingualText>
                    { "UId",
                      "Bullet",
                      context }.ToArray());
            }

            // From here on, error messages name this element by its own UId instead of an empty
            // context.
            context = uId.ToString();
            bulletAttributeOpns.UId = uId;

            string xPosString = xmlReader.GetAttribute("XPos");

            // A missing or empty XPos is not an error; it only leaves IsXPosDefined false so
            // Export skips the attribute.
            if (!string.IsNullOrEmpty(xPosString))
            {
                int xPosInt;
                // A present but non-integer value, such as "12.5" or "abc", is rejected rather
                // than silently dropped.
                if (int.TryParse(xPosString, out xPosInt))
                {
                    bulletAttributeOpns.XPos = xPosInt;
                    bulletAttributeOpns.IsXPosDefined = true;
                }
                else
                {
                    OpnsStaticHelper2.ThrowWrongTypeException("XPos", typeof(int).ToString(), xPosString, context);
                }
            }

            string yPosString = xmlReader.GetAttribute("YPos");

            // YPos follows the same rule as XPos: missing means undefined, malformed means an
            // exception.
            if (!string.IsNullOrEmpty(yPosString))
            {
                int yPosInt;
                if (int.TryParse(yPosString, out yPosInt))
                {
                    bulletAttributeOpns.YPos = yPosInt;
                    bulletAttributeOpns.IsYPosDefined = true;
                }
                else
                {
                    OpnsStaticHelper2.ThrowWrongTypeException("YPos", typeof(int).ToString(), yPosString, context);
                }
            }

            return bulletAttributeOpns;
        }

        /// <summary>
        /// Exports the BulletAttribute xml element.
        /// </summary>
        /// <param name="xmlWriter"> <see cref="XmlWriter"/> object.</param>
        /// <param name="bulletAttributeOpns">The <see cref="BulletAttributeOpns"/> object.</param>
        internal static void Export(XmlWriter xmlWriter, BulletAttributeOpns bulletAttributeOpns)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            // UId is always written, while XPos and YPos are written only when their Defined flags
            // are set, so a round trip keeps absent positions absent.
            xmlWriter.WriteAttributeString("UId", bulletAttributeOpns.UId.ToString());
            if (bulletAttributeOpns.IsXPosDefined)
            {
                xmlWriter.WriteAttributeString("XPos", bulletAttributeOpns.XPos.ToString());
            }

            if (bulletAttributeOpns.IsYPosDefined)
            {
                xmlWriter.WriteAttributeString("YPos", bulletAttributeOpns.YPos.ToString());
            }
        }
        #endregion
    }
}
