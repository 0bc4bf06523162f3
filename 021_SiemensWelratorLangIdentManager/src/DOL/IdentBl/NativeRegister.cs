/*
 * Presents a register as a storage ident. The Storage base takes the nested storage data, and
 * RegisterName is read from the same record and cannot be changed through this class.
 */
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Represents a "native" Register for the scope of SE_IdentManagementData.
    /// </summary>
    internal sealed class NativeRegister :Storage, INativeRegister
    {
        private readonly TempNativeRegisterData m_NativeRegisterData;

        /// <summary>
        /// A null record throws NullReferenceException while the base argument is built.
        /// </summary>
        internal NativeRegister(TempNativeRegisterData tempNativeRegisterData)
            : base(tempNativeRegisterData.TmpStorageData)
        {
            m_NativeRegisterData = tempNativeRegisterData;
        }

        public RegisterName RegisterName
        {
            get { return m_NativeRegisterData.RegisterName; }
        }
    }
}
