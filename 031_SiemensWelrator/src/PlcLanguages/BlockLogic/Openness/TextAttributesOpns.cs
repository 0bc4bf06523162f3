using System;
using System.Xml;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Structured text text attributes structure
    /// </summary>
    public class TextAttributesOpns : GeneralAttributesOpns
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TextAttributesOpns() : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TextAttributesOpns(int UId) : base(UId)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TextAttributesOpns(TextAttributesOpns opns)
            : base(opns)
        {
        }

        /// <summary>
        /// Constructor based on xmlReader (string extraParams doesn't exist at the time being)
        /// </summary>
        public TextAttributesOpns(XmlReader xmlReader, String parentUId)
            : base(xmlReader, parentUId)
        {
        }

        /// <summary>
        /// Determines whether this instance equals to another one
        /// </summary>
        /// <param name="other">Another instance</param>
        /// <param name="isImport">isImport flag is for implicit conversion</param>
        /// <returns>True if instances are equal, False otherwise</returns>
        public override bool Equals(object other, bool isImport)
        {
            // Only the type is compared; the UId is not part of text attribute equality, so texts
            // differing only by UId compare equal.
            var opns = other as TextAttributesOpns;
            if (opns == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether this instance equals to another one
        /// </summary>
        /// <param name="other">Another instance</param>
        /// <returns>True if instances are equal, False otherwise</returns>
        public override bool Equals(object other)
        {
            return this.Equals(other, false);
        }

        /// <summary>
        /// Returns hash code for this instance
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Creates a deep copy of this instance
        /// </summary>
        /// <returns>Cloned instance of this class</returns>
        public override object Clone()
        {
            return new TextAttributesOpns(this);
        }
    }
}
