using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using System.Collections.Generic;
using System;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase", IsNullable = true)]
    public class LibraryType : EntityBase<LibraryType>, IFailsafeLibDescr
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ProductVersionCondition")]
        public System.Collections.Generic.List<ProductVersionCondition> ProductVersionCondition
		{
            get {
                if ((this.m_ProductVersionConditionField == null)) {
                    this.m_ProductVersionConditionField = new System.Collections.Generic.List<ProductVersionCondition>();
                }
                return this.m_ProductVersionConditionField;
            }
            set {
                this.m_ProductVersionConditionField = value;
            }
        }
        private System.Collections.Generic.List<ProductVersionCondition> m_ProductVersionConditionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("LibElement", IsNullable = false)]
        public System.Collections.Generic.List<LibElementType> SystemLibrary
		{
            get {
                if ((this.m_SystemLibraryField == null)) {
                    this.m_SystemLibraryField = new System.Collections.Generic.List<LibElementType>();
                }
                return this.m_SystemLibraryField;
            }
            set {
                this.m_SystemLibraryField = value;
            }
        }
        private System.Collections.Generic.List<LibElementType> m_SystemLibraryField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Instruction", IsNullable = false)]
        public System.Collections.Generic.List<InstructionType> ElementLibrary
		{
            get {
                if ((this.m_ElementLibraryField == null)) {
                    this.m_ElementLibraryField = new System.Collections.Generic.List<InstructionType>();
                }
                return this.m_ElementLibraryField;
            }
            set {
                this.m_ElementLibraryField = value;
            }
        }
        private System.Collections.Generic.List<InstructionType> m_ElementLibraryField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
		{
            get {
                return this.m_NameField;
            }
            set {
                this.m_NameField = value;
            }
        }
        private string m_NameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LibGUID
		{
            get {
                return this.m_LibGUIDField;
            }
            set {
                this.m_LibGUIDField = value;
            }
        }
        private string m_LibGUIDField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LibraryTypeLibTypeID LibTypeID
		{
            get {
                return this.m_LibTypeIDField;
            }
            set {
                this.m_LibTypeIDField = value;
            }
        }
        private LibraryTypeLibTypeID m_LibTypeIDField;
       
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string KnowledgebaseVersion
		{
            get {
                return this.m_KnowledgebaseVersionField;
            }
            set {
                this.m_KnowledgebaseVersionField = value;
            }
        }
        private string m_KnowledgebaseVersionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string KnowledgebaseHash {
            get {
                return this.m_KnowledgebaseHashField;
            }
            set {
                this.m_KnowledgebaseHashField = value;
            }
        }
        private string m_KnowledgebaseHashField;


        public bool GetFImageBlkName(string blkName, out string imageBlkName)
        {
            imageBlkName = string.Empty;
            foreach (LibElementType itemLibElementType in this.SystemLibrary)
            {
                foreach (TargetType itemTargetType in itemLibElementType.Target)
                {
                    bool found = false;
                    foreach (S7CODEBLOCKType plctType in itemTargetType.S7CODEBLOCK)
                    {
                        if (plctType.Name == blkName)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        List<string> lstImageBlkName = new List<string>();
                        foreach (S7CODEBLOCKType plctType in itemTargetType.S7CODEBLOCK)
                        {
                            if (plctType.BlockInfo != null)
                            {
                                if (plctType.BlockInfo.FBlockType == BlockInfoTypeFBlockType.FImageBlock)
                                {
                                    lstImageBlkName.Add(plctType.Name);
                                }
                            }
                        }

                        if (lstImageBlkName.Count > 0)
                        {
                            // Only one imagefb, simply return it
                            if (lstImageBlkName.Count == 1)
                            {
                                imageBlkName = lstImageBlkName[0];
                                return true;
                            }
                            else
                            {
                                foreach (var imageBlk in lstImageBlkName)
                                {
                                    // in F-Checksum calculation, imageBlk is PS_n_Ackn
                                    // the input blkName is "PS_Ackn"
                                    // so to verify blkName => skip the first 2 chars
                                    if (imageBlk.EndsWith(blkName.Substring(2)))
                                    {
                                        imageBlkName = imageBlk;
                                        return true;
                                    }
                                }

                                // no matching image block found, so simply pick the first and return
                                imageBlkName = lstImageBlkName[0];
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public IFailsafeLibBlkDescr GetFLibBlkDescrByName(string libBlkName, string versionGuid)
        {
            foreach (var sysLib in this.SystemLibrary)
            {
                if ((versionGuid == null) || 
                    versionGuid.Equals(sysLib.VersionGUID, StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach (var itemTarget in sysLib.Target)
                    {
                        foreach (var itemS7CODEBLOCK in itemTarget.S7CODEBLOCK)
                        {
                            if (itemS7CODEBLOCK.Name == libBlkName)
                            {
                                return itemS7CODEBLOCK;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public IFailsafeLibBlkDescr GetFLibBlkDescrByName(string libBlkName)
        {
            return GetFLibBlkDescrByName(libBlkName, null);
        }

        public string GetAuthorName()
        {
            string author = this.Name;
            if (author == @"Safety" || author == @"SafeSys")
            {
                return this.Name;
            }
            return string.Empty;
        }

        [XmlIgnore]
        public List<IFailsafeLibInstruction> Instructions
        {
            get
            {
                List<IFailsafeLibInstruction> knowHowInst = new List<IFailsafeLibInstruction>();
                foreach (var instruction in this.ElementLibrary)
                {
                    knowHowInst.Add(instruction);
                }
                return knowHowInst;
            }
        }
    }
}
