using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Xml;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Attributes of a nameless parameter; only the UId from the base class is used.
    /// </summary>
    public class NamelessParameterAttributesOpns : GeneralAttributesOpns
    {
        public override object Clone()
        {
            return new NamelessParameterAttributesOpns(this);
        }

        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {            
            base.Export(xmlWriter, flags);
        }
        
        /// <summary>
        /// A nameless parameter holds only UId state, so equality depends on these two fields alone; isImport is not used.
        /// </summary>
        public override bool Equals(object obj, bool isImport)
        {
            NamelessParameterAttributesOpns other = obj as NamelessParameterAttributesOpns;
            if (other == null)
            {
                return false;
            }

            return this.IsUIdDefined == other.IsUIdDefined && this.UId == other.UId;
        }

        public NamelessParameterAttributesOpns() { }

        /// <summary>
        /// Marks the UId as defined, which ImportBRIVOBEX requires on import.
        /// </summary>
        public NamelessParameterAttributesOpns(int uid)
        {
            UId = uid;
            IsUIdDefined = true;
        }

        // Clone Constructor
        protected NamelessParameterAttributesOpns(NamelessParameterAttributesOpns namelessParameterAttributesOpns)
          : base(namelessParameterAttributesOpns)
        {
        }
    }
}
