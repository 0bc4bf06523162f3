/*
 * Records a hash of the system library as an expando attribute named SystemLibraryHash on the
 * library data object. Attach looks up that object from the core context's root objects, so
 * StoreHashValue relies on Attach having run first.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    [DlcAssociatedInterfaces(typeof(IHashStore))]
    internal class HashStore : DlcBase, IHashStore
    {
        private ICoreObject m_LibraryDataObj;

        protected override void Attach()
        {
            base.Attach();
            var coreContext = WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext") as ICoreContext;
            m_LibraryDataObj = PLCLibraryUtilities.GetLibraryDataObject(coreContext.RootObjects);
        }

        public void StoreHashValue(byte[] hashValue)
        {
            // BitConverter.ToString gives hyphen-separated hex, so bytes 0x0A, 0xFF become
            // "0A-FF". HashValidator compares against this same text form.
            string base64Hash = BitConverter.ToString(hashValue);
            m_LibraryDataObj.SetExpandoAttribute("SystemLibraryHash", base64Hash);
        }
    }
}
