/*
 * Exposes an indirect access ident built from TempNativeIndirectData. The NativeIdent base is
 * built from the nested native-ident data. Granted, TypeSafe, SlotOffsetIdentRefId and ConstOffset
 * are read-only pass-throughs to the record.
 */
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Represents a "native" indirect ACCU (or AR) for the scope of SE_IdentManagementData
    /// </summary>
    [DebuggerDisplay("[NativeIndirect] {Name}  state={IdentState}")]
    internal sealed class NativeIndirect :NativeIdent, INativeIndirect
    {
        private readonly TempNativeIndirectData m_NativeIndirectData;

        /// <summary>
        /// There is no null check; a null record throws NullReferenceException while the base
        /// argument is evaluated.
        /// </summary>
        internal NativeIndirect(TempNativeIndirectData tempNativeIndirectData) : base(tempNativeIndirectData.TmpNativeIdentData)
        {
            m_NativeIndirectData = tempNativeIndirectData;
        }

        public bool Granted { get { return m_NativeIndirectData.Granted; }}

        public bool TypeSafe { get { return m_NativeIndirectData.TypeSafe; }}

        public int SlotOffsetIdentRefId { get { return m_NativeIndirectData.SlotOffsetIdentRefId; }}

        public uint ConstOffset { get { return m_NativeIndirectData.ConstOffset; }}
    }
}
