/*
 * Exposes seven numeric attributes of a core object through IMultInstAccessData: an offset and a
 * bit size for each of the Classic, Retain and Volatile groups, plus the signed MfbUDTRefId. Every
 * property reads its slot through a typed getter inside a read-state scope and writes through the
 * base's state-handling setter with three true flags. Slots 0 to 6 follow the ordinal order of the
 * property names, and each getter and setter pair uses the same slot.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    /// <summary>
    /// <para>The implementation of the attribute set of id 2241042 for the interface IMultInstAccessData.</para>
    /// </summary>
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IMultInstAccessDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Idents.IMultInstAccessData
    {
        /// <summary>
        /// The base receives the core object and this set's id, and every read and write below goes
        /// through that base.
        /// </summary>
        internal IMultInstAccessDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : base(myCoreObject, global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId.Siemens_Simatic_Lang_Model_Idents_IMultInstAccessData)
            
        {
        }
        
        /// <summary>
        /// Offset and size are separate slots, 0 and 1, and nothing here checks that they agree
        /// with each other or with the Retain and Volatile pairs.
        /// </summary>
        public uint ClassicAbsOffset
        {
            get
            {
                // The read scope is entered before the slot is fetched and is left by the using
                // block even if the fetch throws.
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
        
        public uint ClassicBitSize
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeUInt32(1);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        /// <summary>
        /// This is the only signed slot in the set, so it is read with the Int32 getter rather than
        /// the UInt32 getter used by the six offset and size slots.
        /// </summary>
        public int MfbUDTRefId
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeInt32(2);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
        
        public uint RetainAbsOffset
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeUInt32(3);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
            }
        }
        
        public uint RetainBitSize
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeUInt32(4);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
            }
        }
        
        public uint VolatileAbsOffset
        {
            get
            {
                using (this.StateEnterForRead())
                {
                    return this.ProtectedGetAttributeUInt32(5);
                }
            }
            set
            {
                this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
            }
        }
        
        public uint VolatileBitSize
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
