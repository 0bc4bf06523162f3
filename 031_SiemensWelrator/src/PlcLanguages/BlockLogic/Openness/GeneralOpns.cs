using System;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Base Opennes class for all other Opns classes.
    /// </summary>
    public abstract class GeneralOpns : IOpnsClass, ICloneable
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Language attribute to Language.
        /// </summary>
        public ProgrammingLanguage Language { get; set; }

        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        public IOpnsAttribute Attributes { get; set; }

        /// <summary>
        /// Gets or sets the block that contains this opns object.
        /// This Member is set in Technology and not used in Openness.
        /// </summary>
        internal static IBlock Block { get; set; }

        #endregion Properties

        /// <summary>
        /// Standard Constructor for Opennes Classes.
        /// </summary>
        protected GeneralOpns()
        {
            // Needed for Xml Generating because of Serialization
        }

        /// <summary>
        /// Standard Constructor for Opennes Classes.
        /// </summary>
        /// <param name="language">Programming Language</param>
        protected GeneralOpns(ProgrammingLanguage language)
            : this()
        {
            // Attributes is left null here; derived classes must set it before Equals or CanExport
            // use it.
            this.Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralOpns"/> class.
        /// Constructor which copies the data of the passed object
        /// </summary>
        protected GeneralOpns(GeneralOpns opns)
        {
            if (opns == null)
            {
                throw new ArgumentNullException(nameof(opns));
            }

            // Attributes are cloned, not shared, so changes to the copy do not reach the source; a
            // null Attributes stays null.
            this.Attributes = (IOpnsAttribute)opns.Attributes?.Clone();
            this.Language = opns.Language;
        }

        /// <summary>
        /// Resets all properties to default value. <p>
        /// Call this method for reseting the complete compile unit to default values.
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Imports the compile unit from xml.
        /// </summary>
        /// <param name="xmlReader">The reader with the xml string.</param>
        /// <param name="language">The programming language of the compile unit.</param>
        /// <param name="parentUId">The identification number of the parent of the element.</param>
        /// <param name="extraParams">may contains extra parameters specific to a block</param>
        public abstract void Import(XmlReader xmlReader, ProgrammingLanguage language = default(ProgrammingLanguage), string parentUId = "", object extraParams = null);

        /// <summary>
        /// Export the compile unit in xml.
        /// </summary>
        /// <param name="xmlWriter">The writer of the xml string.</param>
        /// <param name="flags">The Compilation Flags</param>
        public abstract void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags);

        /// <summary>
        /// Indicates if the compileUnit is to be written or is readonly to skip writing.
        /// Informative compileUnits are readOnly.
        /// </summary>
        /// <param name="IsInformative">Indicates if the corresponding element informative</param>
        /// <param name="flags">The Compilation Flags</param>
        /// <returns>True if compileUnit can be write Informative data in xml.</returns>
        public static bool CanExport(bool IsInformative, CompileUnitExportFlags flags)
        {
            // Non-informative units are always exported; informative ones only when the flags ask
            // for read-only data.
            bool canExport = false;
            if (!IsInformative)
            {       //ok informative is not set
                canExport = true;                //we can write everything
            }
            else if (IsInformative && flags.WithReadOnly())
            {        //informative is set but compile mode is the CompileWithReadOnly   
                canExport = true;                //we can write everything
            }
            return canExport;
        } 

        /// <summary>
        /// Indicates if the compileUnit is to be written or is readonly to skip writing.
        /// Informative compileUnits are readOnly.
        /// </summary>
        /// <param name="flags">The Compilation Flags</param>
        /// <returns>True if compileUnit can be write Informative data in xml.</returns>
        public bool CanExport(CompileUnitExportFlags flags)
        {
            // Attribute sets that do not carry the informative flag are always exportable, and so
            // is a null Attributes.
            if (!(this.Attributes is IOpnsInformativeAttribute))
                return true;

            return GeneralOpns.CanExport(((IOpnsInformativeAttribute)this.Attributes).IsInformative, flags);   
        }

        /// <summary>
        /// Determines whether the object is weakly equal to another one.  <p>
        /// Plase handle the object as implementation of IPLEquivalence even if the method has no access to the interface.
        /// </summary>
        /// <param name="other">object to be compared with this one.</param>
        /// <returns><c>true</c>, if objects are equal; otherwise <c>false</c></returns>
        public override bool Equals(object other)
        {
            if (other == null || !(other is GeneralOpns))
            { 
                return false;
            }
 
            // A null Attributes on this instance throws NullReferenceException here.
            return (Language == (other as GeneralOpns).Language)
                    && Attributes.Equals((other as GeneralOpns).Attributes);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <param name="isImport">import or export Opns class</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public abstract bool Equals(object obj, bool isImport);

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash is built from the same fields that Equals compares, so equal objects share a
            // hash code.
            unchecked
            {
                return (Language.GetHashCode() * 397) ^ (Attributes?.GetHashCode() ?? 0);
            }
        }

        #region IClonable Interface
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public abstract object Clone();
        #endregion
    }
}
