using System;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Represents a "native" Ident for the scope of SE_IdentManagementData.
    /// </summary>
    internal class NativeIdent :Storage, INativeIdent
    {
        private readonly TempNativeIdentData m_NativeIdentData;
        private bool m_IsDest;
        private bool m_Reserved;
        private bool m_IsAlwaysReserved;

        /// <summary>
        /// No null check here; a null argument fails while the base constructor call is evaluated.
        /// </summary>
        internal NativeIdent(TempNativeIdentData tempNativeIdentData)
            : base(tempNativeIdentData.TmpStorageData)
        {
            m_NativeIdentData = tempNativeIdentData;
        }

        public Location Location
        {
            get { return m_NativeIdentData.Location; }
        }

        public uint Number
        {
            get { return m_NativeIdentData.Number;}
        }

        public bool IsDest
        {
            get { return m_IsDest; }
            set { m_IsDest = value; }
        }

        public bool Reserved
        {
            get { return m_Reserved;}
            set
            {
                // [ +],[FR ], RESERVED set from false(default)) to true
                if (value)
                {
                    m_Reserved = true;
                    return;
                }
                // [Fr+], RESERVED set from true to false (still some code does that!)
                // we accept this, because some commands must 'lift the reservation'
                // some time before the read/write acceses again. 
                if (!IsAlwaysReserved)
                    m_Reserved = false;  // especially some address registers like AR1/AR2
                // also set Used to false
                Used = false;
            }
        }

        public bool IsAlwaysReserved
        {
            get { return m_IsAlwaysReserved; }
            set
            {
                m_IsAlwaysReserved = value;
                // Being always reserved implies reserved; clearing this flag later leaves Reserved
                // unchanged.
                if (value)
                    m_Reserved = true;
            }
        }

        public override bool Used
        {
            get { return base.Used; }
            set
            {
                // The base value is assigned before the check, so after the exception Used stays
                // true on an unreserved ident.
                base.Used = value;
                if (value && !m_Reserved)
                    throw new InvalidOperationException("nativeIdent.Reserved MUST be set to TRUE before nativeIdent.Used !");
            }
        }
    }
}
