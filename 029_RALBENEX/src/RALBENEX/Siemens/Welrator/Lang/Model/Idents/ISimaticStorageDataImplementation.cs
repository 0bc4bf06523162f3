/*
 * Exposes eight storage attributes of a core object through ISimaticStorageData: an offset, an
 * access modifier and area, access objects, an accessibility byte, an id path and two flags. Each
 * getter picks its fetch by type. It uses typed getters for uint, byte and bool, enum getters of
 * Int16 or Int32 width followed by a cast, and an untyped fetch cast via object for the array
 * types. Every setter passes slot and value to the base's state-handling setter. Slots 0 to 7
 * follow the ordinal order of the names, so AccessModifier and AccessObj come before AccessedArea
 * and Accessibility.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    /// <summary>
    /// <para>The implementation of the attribute set of id 2241044 for the interface ISimaticStorageData.</para>
    /// </summary>
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISimaticStorageDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.ISimaticStorageData
    {
        internal ISimaticStorageDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId.Siemens_Simatic_Lang_Model_Idents_ISimaticStorageData)
            
        {
        }
        
        public uint AbsOffset
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeUInt32(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Idents.AccessModifier AccessModifier
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Read through the Int16 enum getter, while AccessedArea in slot 3 uses the
                    // Int32 one. The explicit cast does not check that the value is a named
                    // AccessModifier member.
                    return (global::Siemens.Welrator.Lang.Model.Idents.AccessModifier) this.ProtectedGetAttributeEnumInt16(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Idents.ArrayOfAccessObj AccessObj
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // ArrayOfAccessObj comes back from the untyped getter, so a value of another
                    // type stored in slot 2 fails the cast with InvalidCastException.
                    return (global::Siemens.Welrator.Lang.Model.Idents.ArrayOfAccessObj) (object) this.ProtectedGetAttribute(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Idents.ParameterArea AccessedArea
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Idents.ParameterArea) this.ProtectedGetAttributeEnumInt32(3);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        
        /// <summary>
        /// Kept as a raw byte with no enum cast, so any value from 0 to 255 reaches callers
        /// unchanged.
        /// </summary>
        public byte Accessibility
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeByte(4);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Idents.ArrayOfUInt IdPath
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Uses the same untyped fetch and cast as AccessObj, here to ArrayOfUInt in
                    // slot 5.
                    return (global::Siemens.Welrator.Lang.Model.Idents.ArrayOfUInt) (object) this.ProtectedGetAttribute(5);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
        
        /// <summary>
        /// Nothing in this class consults this flag, and the setters here write their slots
        /// whatever it holds.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeBool(6);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
            }
        }
        
        public bool IsSymbolicOnly
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeBool(7);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
            }
        }
    }
}
