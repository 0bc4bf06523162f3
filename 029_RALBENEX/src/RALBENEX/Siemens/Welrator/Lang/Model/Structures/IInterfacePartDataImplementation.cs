/*
 * Exposes seven attributes of an interface part on a core object through IInterfacePartData: a
 * Counter, byte-backed Flags and Kind enums, an OffsetInfo, a path length, an XML payload and a
 * PayloadCRC. Counter, OffsetInfo and the payload are fetched untyped and cast via object. The
 * enums go through the byte enum getter, and the numbers through the UInt16 and UInt32 getters.
 * Every setter hands its slot and value to the base's state-handling setter. Slots 0 to 6 follow
 * the ordinal order of the names, so PathLength comes before Payload.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    /// <summary>
    /// <para>The implementation of the attribute set of id 2242051 for the interface IInterfacePartData.</para>
    /// </summary>
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IInterfacePartDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Structures.IInterfacePartData
    {
        internal IInterfacePartDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId.Siemens_Simatic_Lang_Model_Structures_IInterfacePartData)
            
        {
        }
        
        public global::Siemens.Welrator.Lang.Model.Structures.InterfaceCounter Counter
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Fetched untyped and cast via object to InterfaceCounter, so a value of
                    // another type in slot 0 throws InvalidCastException.
                    return (global::Siemens.Welrator.Lang.Model.Structures.InterfaceCounter) (object) this.ProtectedGetAttribute(0);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Structures.InterfacePartFlag Flags
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Read through the byte enum getter, which matches InterfacePartFlagFactory,
                    // since that factory also narrows to byte. The cast does not check which flag
                    // bits are named.
                    return (global::Siemens.Welrator.Lang.Model.Structures.InterfacePartFlag) this.ProtectedGetAttributeEnumByte(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Structures.InterfacePartKind Kind
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return (global::Siemens.Welrator.Lang.Model.Structures.InterfacePartKind) this.ProtectedGetAttributeEnumByte(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Structures.OffsetInfo OffsetInfo
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Uses the same untyped fetch and cast as Counter, here to OffsetInfo in slot
                    // 3.
                    return (global::Siemens.Welrator.Lang.Model.Structures.OffsetInfo) (object) this.ProtectedGetAttribute(3);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        
        public ushort PathLength
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    // Returned as a ushort, so the value callers see lies between 0 and 65535.
                    return this.ProtectedGetAttributeUInt16(4);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
        
        public global::Siemens.Automation.ObjectFrame.CoreXmlBlob Payload
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return (global::Siemens.Automation.ObjectFrame.CoreXmlBlob) (object) this.ProtectedGetAttribute(5);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
        
        /// <summary>
        /// PayloadCRC in slot 6 is a separate attribute from Payload in slot 5, and nothing here
        /// recomputes or checks it when Payload is set.
        /// </summary>
        public uint PayloadCRC
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeUInt32(6);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
            }
        }
    }
}
