namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using System;
    using System.Xml;

    /// <summary>
    /// Represents a class that contains instance attributes.
    /// </summary>
    public class InstanceAttributesOpns : GeneralAttributesOpns
    {
        /// <summary>
        /// Gets or sets the scope for the instance.
        /// </summary>
        internal OpnsOperandScope Scope { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the scope has been defined.
        /// </summary>
        public bool IsScopeDefined { get; set; }

        public override object Clone()
        {
            // The copy constructor copies scope and UId only. Other base attributes are not
            // copied.
            return new InstanceAttributesOpns(this);
        }

        public InstanceAttributesOpns()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceAttributesOpns"/> class.
        /// </summary>
        /// <param name="attr">The attributes to copy.</param>
        public InstanceAttributesOpns(InstanceAttributesOpns attr)
        {
            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }

            this.Scope = attr.Scope;
            this.IsScopeDefined = attr.IsScopeDefined;
            this.IsUIdDefined = attr.IsUIdDefined;
            this.UId = attr.UId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceAttributesOpns"/> class.
        /// </summary>
        /// <param name="scope">The scope to use.</param>
        internal InstanceAttributesOpns(OpnsOperandScope scope)
        {
            this.Scope = scope;
            this.IsScopeDefined = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceAttributesOpns"/> class.
        /// </summary>
        /// <param name="scope">The scope to use.</param>
        /// <param name="uid">The unique Id.</param>
        internal InstanceAttributesOpns(OpnsOperandScope scope, int uid)
            : this(scope)
        {
            // Repeats what the chained constructor has already set. Only the UId lines add
            // anything.
            this.Scope = scope;
            this.IsScopeDefined = true;
            this.UId = uid;
            this.IsUIdDefined = true;
        }

        /// <summary>
        /// Exports the current state of the object to an XmlWriter which writes to an output stream that contains the graph description.
        /// </summary>
        /// <param name="xmlWriter">The output XML writer.</param>
        /// <param name="flags">Export flags, e.g 'IncludingBrokenInterConnections'.</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (this.IsScopeDefined)
            {
                xmlWriter.WriteAttributeString("Scope", this.Scope.ToString());
            }

            base.Export(xmlWriter, flags);
        }

        public override bool Equals(object other)
        {
            return this.Equals(other, isImport: false);
        }

        public override bool Equals(object obj, bool isImport)
        {
            // A null object or an object of another type returns false.
            InstanceAttributesOpns other = obj as InstanceAttributesOpns;
            if (other == null)
            {
                return false;
            }

            // Scope and UId values are compared even when they are not defined, so two undefined
            // attributes with different stored values are unequal.
            bool compResult = this.IsUIdDefined == other.IsUIdDefined;
            compResult &= this.UId == other.UId;
            compResult &= this.IsScopeDefined == other.IsScopeDefined;
            compResult &= this.Scope == other.Scope;
            return compResult;
        }

        public override int GetHashCode()
        {
            // The hash comes from the base class and ignores the fields that Equals compares.
            return base.GetHashCode();
        }
    }
}
