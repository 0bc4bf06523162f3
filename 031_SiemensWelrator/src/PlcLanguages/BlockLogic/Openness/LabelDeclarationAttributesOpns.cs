using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Represents the attributes of a label declaration.
    /// </summary>
    /// <seealso cref="GeneralAttributesOpns" />
    public class LabelDeclarationAttributesOpns : GeneralAttributesOpns
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelDeclarationAttributesOpns"/> class.
        /// The UID is not defined.
        /// </summary>
        public LabelDeclarationAttributesOpns()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelDeclarationAttributesOpns"/> class.
        /// Copy constructor.
        /// </summary>
        /// <param name="opns">The LabelDeclarationAttributesOpns to copy.</param>
        public LabelDeclarationAttributesOpns(LabelDeclarationAttributesOpns opns)
        {
            // A null opns throws NullReferenceException here rather than ArgumentNullException.
            IsUIdDefined = opns.IsUIdDefined;
            UId = opns.UId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelDeclarationAttributesOpns"/> class in which all the properties are initialized from a XML structure.
        /// XSD element embedding the information: CompileUnit/Subnetwork/LabelDeclaration
        /// </summary>
        /// <param name="xmlReader">XML reader to be used for import. The reader must be positioned on the element where the import shall start.</param>
        /// <param name="parentUId">The parent UID.</param>
        public LabelDeclarationAttributesOpns(XmlReader xmlReader, string parentUId)
        {
            // Calls the virtual Import inherited from the base class during construction.
            Import(xmlReader, parentUId);
        }

        public static LabelDeclarationAttributesOpns Fill(int uId)
        {
            LabelDeclarationAttributesOpns attributesOpns = new LabelDeclarationAttributesOpns();
            attributesOpns.UId = uId;
            // A UID of 0 counts as undefined, so Export leaves out the UID for such a declaration.
            attributesOpns.IsUIdDefined = attributesOpns.UId != 0;

            return attributesOpns;
        }

        /// <summary>
        /// Clones this instance.
        /// <remarks>
        /// The clone is a deep copy.
        /// </remarks>
        /// </summary>
        /// <returns>
        /// A new LabelDeclarationAttributesOpns instance whose contents is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            return new LabelDeclarationAttributesOpns(this);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="LabelDeclarationAttributesOpns" /> to compare with the current <see cref="object" />.</param>
        /// <param name="isImport">if set to <c>true</c> [is import].</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj, bool isImport)
        {
            LabelDeclarationAttributesOpns labelOpns = obj as LabelDeclarationAttributesOpns;

            if (labelOpns == null)
            {
                return false;
            }

            // A label declaration holds only UID state, so equality depends on these two fields
            // alone; isImport is not used.
            bool isEqual = this.IsUIdDefined == labelOpns.IsUIdDefined;
            isEqual &= this.UId == labelOpns.UId;

            return isEqual;
        }
    }

}
