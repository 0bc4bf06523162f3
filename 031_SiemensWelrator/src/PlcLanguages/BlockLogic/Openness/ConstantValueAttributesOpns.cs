using System;
using System.Linq;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Automation.Opns.Mapper;

using Siemens.Automation.ObjectFrame;

using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.Utilities;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness    
{
    /// <summary>
    /// Attribute set of a ConstantValue element: UId and the Informative flag.
    /// </summary>
    public class ConstantValueAttributesOpns : GeneralAttributesOpns,IOpnsInformativeAttribute
    {
        #region Properties
        public bool IsInformativeDefined { get; set; }
        public bool IsInformative { get; set; }
        #endregion

        #region Constructor/ Destructor
        /// <summary>
        /// Initializes an empty ConstantValueAttributesOpns.
        /// </summary>
        public ConstantValueAttributesOpns()
        {
            // Starts with UId 0 and every defined flag false, so an empty instance writes no UId
            // and no Informative attribute.
            this.UId = 0;
            this.IsUIdDefined = false;
            this.IsInformativeDefined = false;
            this.IsInformative = false;
            
        }

        /// <summary>
        /// Initializes ConstantValueAttributesOpns from with values.
        /// </summary>
        /// <param name="isInformativeDefined">Is the informative defined.</param>
        /// <param name="isInformative">Is the informative.</param>
        public ConstantValueAttributesOpns(bool isInformativeDefined, bool isInformative)
        {
          // This overload leaves UId and IsUIdDefined at the base defaults.
          this.IsInformativeDefined = isInformativeDefined;
            this.IsInformative = isInformative;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantValueAttributesOpns"/> class.
        /// </summary>
        /// <param name="isInformativeDefined">if set to <c>true</c> [is informative defined].</param>
        /// <param name="isInformative">if set to <c>true</c> [is informative].</param>
        /// <param name="uId">The u identifier.</param>
        public ConstantValueAttributesOpns(bool isInformativeDefined, bool isInformative,int uId)
            : base(uId)
        {
            this.IsInformativeDefined = isInformativeDefined;
            this.IsInformative = isInformative;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantValueAttributesOpns"/> class.
        /// </summary>
        /// <param name="opns">The Opns.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public ConstantValueAttributesOpns(ConstantValueAttributesOpns opns)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }
            // Copies the defined flags together with the values, so the copy exports the same
            // attributes.
            this.IsUIdDefined = opns.IsUIdDefined;
            this.UId = opns.UId;
            this.IsInformativeDefined = opns.IsInformativeDefined;
            this.IsInformative = opns.IsInformative;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantValueAttributesOpns"/> class.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="parentUId">The parent u identifier.</param>
        public ConstantValueAttributesOpns(System.Xml.XmlReader xmlReader, string parentUId)
        {
            this.Import(xmlReader, parentUId);
        }
        #endregion

        #region Methods

        #region Import/Export

        /// <summary>
        /// Imports the attributes from an input XML
        /// </summary>
        /// <param name="xmlReader">The reader.</param>
        /// <param name="parentUId">The parent u identifier.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public override void Import(System.Xml.XmlReader xmlReader, string parentUId)
        {
            #region Pre-Conditions

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            #endregion

            base.Import(xmlReader, parentUId);
        }
        /// <summary>
        /// Exports the attributes to an XML output
        /// </summary>
        /// <param name="xmlWriter">The writer.</param>
        /// <param name="flags">Export flags</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public override void Export(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            #region Pre-Conditions
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }            
            #endregion       

             // Informative is written only when true; a false flag is dropped, so false and unset
             // reimport the same way.
             if (IsInformative)
             { 
                    xmlWriter.WriteAttributeString("Informative", "true");
            }
             ExportUId(this, xmlWriter);
         
        }
  
        #endregion

        /// <summary>
        /// Compares two COnstantValueAttributesOpns objects.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="isImport">if set to <c>true</c> [is import].</param>
        public override bool Equals(object obj, bool isImport)
        {
            ConstantValueAttributesOpns other = obj as ConstantValueAttributesOpns;
            if (other == null)
                return false;
           
            
            // During import, an explicitly informative side matches anything, so UId differences
            // are ignored for informative constants.
            if (isImport)
            {
                if ((IsInformativeDefined && IsInformative) ||
                        (other.IsInformativeDefined && other.IsInformative))
                {
                    return true;
                }

                return IsInformative == other.IsInformative
                && IsInformativeDefined == other.IsInformativeDefined
                && IsUIdDefined == other.IsUIdDefined
                && UId == other.UId;

            }
            
            // Outside import, both flags and the UId must match exactly.
            return  IsInformative == other.IsInformative
            && IsInformativeDefined == other.IsInformativeDefined
            && IsUIdDefined == other.IsUIdDefined
            && UId == other.UId;
      }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public override object Clone()
        {
            return new ConstantValueAttributesOpns(this);
        }
        #endregion
    }
}
