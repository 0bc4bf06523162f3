/*
 * Attribute set for a structured-text element. Every constructor only forwards to the base
 * attributes class: empty, copy, by UId, or read from an XML reader with a parent UId. Clone
 * returns a copy made through the copy constructor.
 */
using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class StructuredTextAttributesOpns : GeneralAttributesOpns
    {
        #region constructors + destructors

        public StructuredTextAttributesOpns()
        {
        }

        public StructuredTextAttributesOpns(StructuredTextAttributesOpns opns)
            : base(opns)
        {
        }

        public StructuredTextAttributesOpns(int UId)
            : base(UId)
        {
        }

        public StructuredTextAttributesOpns(XmlReader xmlReader, string parentUId)
            : base(xmlReader, parentUId)
        {
        }
        #endregion //constructors + destructors



        /// <summary>
        /// The isImport flag is ignored, so both import and non-import comparisons fall back to the
        /// single-argument Equals.
        /// </summary>
        public override bool Equals(object obj, bool isImport)
        {
            return this.Equals(obj);
        }

        #region IOpnsClass Member

        public override object Clone()
        {
            return new StructuredTextAttributesOpns(this);
        }
        #endregion
    }
}
