/*
 * Exposes seven library attributes of a core object through IInterfaceLibraryData: three strings
 * (Compiler, PartName and Version), two Guids, an Int16-backed Flags enum and an XML blob of
 * template values. The strings and Guids use typed fetches, Flags uses the Int16 enum fetch, and
 * the blob uses an untyped fetch cast via object, each inside a read-state scope. The setters pass
 * slot and value to the base's state-handling setter. Slots 0 to 6 follow the ordinal order of the
 * names.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    /// <summary>
    /// <para>The implementation of the attribute set of id 2242050 for the interface IInterfaceLibraryData.</para>
    /// </summary>
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IInterfaceLibraryDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Structures.IInterfaceLibraryData
    {
        internal IInterfaceLibraryDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId.Siemens_Simatic_Lang_Model_Structures_IInterfaceLibraryData)
            
        {
        }
        
        public string Compiler
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The string is returned as the base reads it, and this class neither trims
                    // nor validates it.
                    return this.ProtectedGetAttributeString(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Structures.InterfaceLibraryFlag Flags
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The explicit enum cast checks no membership, so any value from the Int16
                    // enum getter is kept, named or not.
                    return (global::Siemens.Welrator.Lang.Model.Structures.InterfaceLibraryFlag) this.ProtectedGetAttributeEnumInt16(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        public string PartName
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeString(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        
        /// <summary>
        /// PartTypeId and VersionId are separate Guid slots, 3 and 6, and nothing here ties one to
        /// the other.
        /// </summary>
        public System.Guid PartTypeId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeGuid(3);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        
        public global::Siemens.Automation.ObjectFrame.CoreXmlBlob TemplateValues
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // The blob comes from the untyped getter and is cast via object to
                    // CoreXmlBlob, so a value of another type in slot 4 throws
                    // InvalidCastException.
                    return (global::Siemens.Automation.ObjectFrame.CoreXmlBlob) (object) this.ProtectedGetAttribute(4);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
        
        public string Version
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Version is a plain string that is read as is and never parsed.
                    return this.ProtectedGetAttributeString(5);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
        
        public System.Guid VersionId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeGuid(6);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
            }
        }
    }
}
