using System;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Class contains atributes for simple STL operand
    /// </summary>
    public class DataTypeAttributesOpns : GeneralAttributesOpns, IOpnsInformativeAttribute
    {
        #region Interface IOpnsInformativeAttribute implementation

        /// <summary>
        /// Property get information about is attribute "Informative" defined.
        /// </summary>
        public Boolean IsInformativeDefined { get; set; }
        /// <summary>
        /// Gets or Sets attribute "Informative"
        /// </summary>
        public Boolean IsInformative { get; set; }
        #endregion

        #region Constructors


        /// <summary>
        /// Constructor. Create instance of object
        /// </summary>
        public DataTypeAttributesOpns()
            : base() {
            // New attribute objects begin with no UId, so Export writes a UId only after one has
            // been set or imported.
            this.IsUIdDefined = false;
        }

        /// <summary>
        ///  Copy constructor
        /// </summary>
        public DataTypeAttributesOpns(DataTypeAttributesOpns opns)
            : base() {
            // The UId fields and the informative flags are copied into the clone.
            this.IsUIdDefined = opns.IsUIdDefined;
            this.UId = opns.UId;
            this.IsInformativeDefined = opns.IsInformativeDefined;
            this.IsInformative = opns.IsInformative;
        }
        /// <summary>
        /// Report, base constructor
        /// </summary>
        public DataTypeAttributesOpns(XmlReader xmlReader, String parentUId)
            : this() {
            Import(xmlReader, parentUId);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Import information into the PG attributes object from XML reader
        /// </summary>
        /// <param name="xmlReader">Instance of XmlReader class</param>
        override public void Import(XmlReader xmlReader, String parentUId) {
            Boolean isUIdDefined = false;
            int outUid = 0;
            // Reads the same UId attribute as the static DataTypeOpns.Import, so both paths agree
            // on what counts as defined.
            GeneralAttributesOpns.Import(xmlReader, parentUId, ref isUIdDefined, ref outUid);
            this.IsUIdDefined = isUIdDefined;
            this.UId = outUid;
        }

        /// <summary>
        /// Export attributes to XML stream
        /// </summary>
        /// <param name="xmlWriter">Instance of XmlWriter class</param>
        /// <param name="flags">Exporting flags</param>
        override public void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags) {
            if (xmlWriter == null) {
                throw new ArgumentNullException("xmlWriter");
            }
            // Informative is written only when it is true; false is left out instead of being
            // written as "false".
            if (IsInformative) {
                xmlWriter.WriteAttributeString("Informative", "true");
            }
            // ExportUId comes after Informative, so that attribute order is kept in the output.
            ExportUId(this, xmlWriter);
        }

        internal static DataTypeAttributesOpns Fill(IIdentDataEOM identData) {
            if (identData == null) {
                throw new ArgumentNullException("identData");
            }
            // Returns empty attributes with no UId; identData is checked for null and nothing else
            // is used from it.
            DataTypeAttributesOpns identAttributes = new DataTypeAttributesOpns();
            return identAttributes;
        }

        #endregion

        #region Interface IComparable

        /// <summary>
        /// Override Equals method. 
        /// </summary>
        /// <returns>Boolean, are elements Equals</returns>
        override public Boolean Equals(object obj, bool isImport) {
            DataTypeAttributesOpns other = obj as DataTypeAttributesOpns;
            if (other == null) {
                return false;
            }
            // The type check comes first, but the comparison itself is the base one, so the
            // informative flags are not compared.
            return base.Equals(obj);
        }
        public override bool Equals(object obj) {
            return Equals(obj, false);
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        #endregion

        #region Interface ICloneable

        /// <summary>
        /// Make a copy of object by calling object constructor
        /// </summary>
        /// <returns>Copy of object</returns>
        public override object Clone() {
            return new DataTypeAttributesOpns(this);
        }

        #endregion
    }
}
