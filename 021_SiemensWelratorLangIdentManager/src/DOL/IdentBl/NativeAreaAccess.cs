/*
 * Wraps a TempNativeAreaAccessData record as an ident that describes an access to a memory area.
 * The base Ident is built from the same record. Area, Offset and Length read and write straight
 * through to that record, so every change lands in the shared data rather than in this object.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Represents a "native" Area Access for the scope of SE_IdentManagementData.
    /// </summary>
    [DebuggerDisplay("[NativeAreaAccess] {Name}  refId={RefId}  state={IdentState}")]
    internal sealed class NativeAreaAccess : Ident, INativeAreaAccess
    {
        private readonly TempNativeAreaAccessData m_NativeAreaAccessData;

        internal NativeAreaAccess(TempNativeAreaAccessData tempNativeAreaAccessData) 
            : base(tempNativeAreaAccessData)
        {
            // The check runs only after the base constructor has already received the argument, so
            // it guards this class's own field.
            if (tempNativeAreaAccessData == null)
                throw new ArgumentNullException("tempNativeAreaAccessData");
            m_NativeAreaAccessData = tempNativeAreaAccessData;
        }

        public Area Area
        {
            get { return m_NativeAreaAccessData.Area; }
            set { m_NativeAreaAccessData.Area = value; }
        }

        public uint Offset
        {
            get { return m_NativeAreaAccessData.Offset; }
            set { m_NativeAreaAccessData.Offset = value; }
        }

        public uint Length
        {
            get { return m_NativeAreaAccessData.Length; }
            set { m_NativeAreaAccessData.Length = value; }
        }
    }
}
