using System;
using System.Xml;
using Siemens.Automation.CommonServices.Document.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.CaseDocuments.Entities;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Class represents an attributes of statement
    /// An attributes is common for any type of elements and related operands
    /// It contains a following informations:
    ///    1. The unique id
    /// </summary>
    public class StlStatementAttributesOpns : GeneralAttributesOpns
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StlStatementAttributesOpns" /> class.
        /// </summary>
        public StlStatementAttributesOpns()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the StlStatementAttributesOpns class. 
        /// </summary>
        public StlStatementAttributesOpns(bool isUidDefined, int uId)
        {
            // Stores the pair as given. A caller may pass isUidDefined false with a non-zero UId,
            // and Equals will still compare both fields.
            IsUIdDefined = isUidDefined;
            UId = uId;
        }

        /// <summary>
        /// Initializes a new instance of the StlStatementAttributesOpns class. 
        /// </summary>
        /// <param name="xmlReader">xml import reader</param>       
        /// <param name="parentUid">Parent is for the isType</param>
        public StlStatementAttributesOpns(XmlReader xmlReader, string parentUid) : base()
        {
            // Fills the attributes from the reader through the base import. parentUid is forwarded
            // unchanged.
            Import(xmlReader, parentUid);
        }

        /// <summary>
        /// Initializes a new instance of the StlStatementAttributesOpns class as a copy of another instance.
        /// </summary>
        /// <param name="opns">Attributes to copy</param>
        public StlStatementAttributesOpns(StlStatementAttributesOpns opns)
        {
            // Field-by-field copy, used by Clone. Passing null fails on the first member access.
            IsUIdDefined = opns.IsUIdDefined;
            UId = opns.UId;
        }

        /// <summary>
        /// Writes the attributes to a statement
        /// </summary>
        /// <param name="statement">Statement component</param>        
        /// <param name="dependency">Dependency object</param>
        /// <param name="attributes">Attributes to set</param>   
        /// <param name="language">Programming language</param>
        internal static void Create(Welrator.PlcLanguages.BlockLogic.STL.EOM.IStatementDataEOM statement, CreateDependency dependency,
            StlStatementAttributesOpns attributes,                                    
            ProgrammingLanguage language = default(ProgrammingLanguage))
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            // Mutates the caller's attributes object. After this call an undefined UId has become
            // defined with value 0, so Equals against a copy taken before the call returns false.
            if (!attributes.IsUIdDefined)
            {
                //if unique id is not defined, assign 0 to show it's also defined
                attributes.UId = 0;
                attributes.IsUIdDefined = true;
            }

            // The statement always receives a UId. Zero is what later reads back as "not defined".
            statement.UId = attributes.UId;
        }

        
        /// <summary>
        /// Reads the statement's UId back into a new attributes object.
        /// </summary>
        internal static StlStatementAttributesOpns Fill(Welrator.PlcLanguages.BlockLogic.STL.EOM.IStatementDataEOM statement)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            StlStatementAttributesOpns attributes = new StlStatementAttributesOpns();
            // Assignment inside the condition is deliberate: zero means undefined. For example,
            // UId 5 gives defined true with 5, while UId 0 gives defined false and UId keeps its
            // default. This mirrors Create, which writes 0 for an undefined UId.
            if (attributes.IsUIdDefined = statement.UId != 0)
            {
                attributes.UId = statement.UId;
            }
            return attributes;
        }
        /// <summary>
        /// Cloning
        /// </summary>
        /// <returns>A new object that is a copy of this instance</returns>
        public override object Clone()
        {
            return new StlStatementAttributesOpns(this);
        }

        /// <summary>
        /// Determines whether the specified Attributes are equal to the current Attribute
        /// This overriding is needed because of Control.Tag property as it holds this object
        /// </summary>      
        /// <param name="obj">The Attribute to compare with the current Attribute</param>       
        /// <param name="isImport">true if the comparison is in import context else false</param>
        /// <returns>true if the specified Attributes are equal to the current Attribute, otherwise false</returns>
        public override bool Equals(object obj, bool isImport)
        {
            // Objects of any other type, and null, compare unequal.
            StlStatementAttributesOpns attributes = obj as StlStatementAttributesOpns;
            if (attributes == null)
            {
                return false;
            }

            // isImport is ignored. Both the defined flag and the value must match in either
            // context.
            bool isEquals = IsUIdDefined == attributes.IsUIdDefined;
            isEquals &= UId == attributes.UId;
            return isEquals;
        }

        public override bool Equals(Object other)
        {
            // Plain Equals is the non-import comparison.
            return Equals(other, false);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
