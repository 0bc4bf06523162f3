/*
 * Supplies the instance slot numbers and byte offsets for an actual operand that refers to an
 * instance, in Cl, TsR and TsV variants that read the classic, retain and volatile parts of the
 * memory layout. The three offset getters recompute on every read, from the operand's
 * multi-instance access or from the member's MultiFB layout. The three slot getters resolve once
 * from the BlockSlotPointer of the first base access object and then cache the result. An
 * IThisBlock operand bypasses the slot lookup and gets fixed instance pointer numbers instead.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.BlockLogic.ApiInfo.Expand.Access;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class ActualInstanceOfAccessInfo : ActualAccessInfo, IInstanceInfo
    {
        /// <summary>
        /// The slot caches use -1 to mean not yet resolved; a failed lookup leaves -1, so the next
        /// read tries again.
        /// </summary>
        private int m_NativeLocationTsR = -1;
        private int m_NativeLocationTsV = -1;
        private int m_NativeLocationCl = -1;
        /// <summary>
        /// The offset fields start at 0 and hold the last value an offset getter computed; they are
        /// returned unchanged when the operand is not a Static-section interface access.
        /// </summary>
        private int m_OffsetCl;
        private int m_OffsetTsR;
        private int m_OffsetTsV;
        /// <summary>
        /// A plain stored value, and the only state of this class that the copy constructor
        /// transfers explicitly.
        /// </summary>
        private int m_SignatureID;

        /// <summary>
        /// Only a Static-section interface access changes the result: a multi-instance access
        /// supplies its absolute classic offset cast to int, otherwise the member's MultiFB layout
        /// supplies the start of its classic area. If neither applies, the previously stored value
        /// is returned, which is 0 on a fresh object.
        /// </summary>
        public int OffsetCl
        {
            get
            {
                if (Operand is IInterfaceAccess)
                {
                    var operand = Operand as IInterfaceAccess;
                    if (operand.Section == Section.Static)
                    {
                        var multInstAccess = operand as IMultInstAccess;
                        if (multInstAccess != null)
                        {
                            m_OffsetCl = (int)multInstAccess.ClassicAbsOffset;
                        }
                        else
                        {
                            // Precondition: an interface access that is not a multi-instance
                            // access must also be ISimaticStorage, because the cast result is
                            // dereferenced directly; a null MultiFB keeps the old value.
                            var multiFbLayout = (Operand as ISimaticStorage).GetMember().MemoryLayout.MultiFB;
                            if (multiFbLayout != null)
                            {
                                m_OffsetCl = multiFbLayout.StartOfClassicArea;
                            }
                        }
                    }
                }
                return m_OffsetCl;
            }
        }
        /// <summary>
        /// Follows the same decision path as OffsetCl, reading the retain absolute offset or the
        /// start of the retain area.
        /// </summary>
        public int OffsetTsR
        {
            get
            {
                if (Operand is IInterfaceAccess)
                {
                    var operand = Operand as IInterfaceAccess;
                    if (operand.Section == Section.Static)
                    {
                        var multInstAccess = operand as IMultInstAccess;
                        if (multInstAccess != null)
                        {
                            m_OffsetTsR = (int)multInstAccess.RetainAbsOffset;
                        }
                        else
                        {
                            var multiFbLayout = (Operand as ISimaticStorage).GetMember().MemoryLayout.MultiFB;
                            if (multiFbLayout != null)
                            {
                                m_OffsetTsR = multiFbLayout.StartOfRetainArea;
                            }
                        }
                    }
                }
                return m_OffsetTsR;
            }
        }
        /// <summary>
        /// Follows the same decision path as OffsetCl, reading the volatile absolute offset or the
        /// start of the volatile area.
        /// </summary>
        public int OffsetTsV
        {
            get
            {
                if (Operand is IInterfaceAccess)
                {
                    var operand = Operand as IInterfaceAccess;
                    if (operand.Section == Section.Static)
                    {
                        var multInstAccess = operand as IMultInstAccess;
                        if (multInstAccess != null)
                        {
                            m_OffsetTsV = (int)multInstAccess.VolatileAbsOffset;
                        }
                        else
                        {
                            var multiFbLayout = (Operand as ISimaticStorage).GetMember().MemoryLayout.MultiFB;
                            if (multiFbLayout != null)
                            {
                                m_OffsetTsV = multiFbLayout.StartOfVolatileArea;
                            }
                        }
                    }
                }
                return m_OffsetTsV;
            }
        }

        /// <summary>
        /// Returns the classic slot number of the instance, resolved once and cached.
        /// </summary>
        public override int NativeLocation
        {
            get
            {
                // This check comes before the cache, so an IThisBlock operand always gets the
                // instance access pointer number and never fills m_NativeLocationCl.
                if (Operand is IThisBlock) return PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.InstanceAccessPtr);

                if (m_NativeLocationCl == -1)
                {
                    // Only the first base access object is consulted; if it is not an
                    // IAccessObject, or its layout has no BlockSlotPointer, the result stays -1.
                    var accessObject = ((Operand as ISimaticStorage).BaseAccessObjects[0]) as IAccessObject;
                    if (accessObject != null)
                    {
                        var blockSlotPointer = accessObject.GetMember().MemoryLayout.BlockSlotPointer;
                        if (blockSlotPointer != null)
                        {
                            m_NativeLocationCl = blockSlotPointer.ClassicSlotNumber;
                        }
                    }
                }
                return m_NativeLocationCl;
            }
        }
        /// <summary>
        /// Uses the same lookup as NativeLocation but takes the volatile slot number, or the
        /// instance volatile pointer number for an IThisBlock operand.
        /// </summary>
        public int NativeLocationTsV
        {
            get
            {
                if (Operand is IThisBlock) return PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.InstanceVolatile);

                if (m_NativeLocationTsV == -1)
                {
                    var accessObject = ((Operand as ISimaticStorage).BaseAccessObjects[0]) as IAccessObject;
                    if (accessObject != null)
                    {
                        var blockSlotPointer = accessObject.GetMember().MemoryLayout.BlockSlotPointer;
                        if (blockSlotPointer != null)
                        {
                            m_NativeLocationTsV = blockSlotPointer.VolatileSlotNumber;
                        }
                    }
                }
                return m_NativeLocationTsV;
            }
        }
        /// <summary>
        /// Uses the same lookup as NativeLocation but takes the retain slot number, or the instance
        /// retain pointer number for an IThisBlock operand.
        /// </summary>
        public int NativeLocaionTsR
        {
            get
            {
                if (Operand is IThisBlock) return PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.InstanceRetain);

                if (m_NativeLocationTsR == -1)
                {
                    var accessObject = ((Operand as ISimaticStorage).BaseAccessObjects[0]) as IAccessObject;
                    if (accessObject != null)
                    {
                        var blockSlotPointer = accessObject.GetMember().MemoryLayout.BlockSlotPointer;
                        if (blockSlotPointer != null)
                        {
                            m_NativeLocationTsR = blockSlotPointer.RetainSlotNumber;
                        }
                    }
                }
                return m_NativeLocationTsR;
            }
        }

        public int SignatureID
        {
            get { return m_SignatureID; }
            set { m_SignatureID = value; }
        }

        public ActualInstanceOfAccessInfo() { }
        /// <summary>
        /// Copies SignatureID on top of the base copy; the slot caches of the new object start at
        /// -1 and are resolved again on first read.
        /// </summary>
        public ActualInstanceOfAccessInfo(ActualInstanceOfAccessInfo copyInfo)
            : base(copyInfo)
        {
            SignatureID = copyInfo.SignatureID;
        }
    }
}
