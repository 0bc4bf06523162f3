/*
 * Checks a newly computed library hash against the SystemLibraryHash attribute that HashStore
 * writes on the library data object found during Attach. Both sides are compared ordinally as
 * BitConverter hex text.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    [DlcAssociatedInterfaces(typeof(IHashValidator))]
    internal class HashValidator : DlcBase, IHashValidator
    {
        private ICoreObject m_LibraryDataObj;

        protected override void Attach()
        {
            base.Attach();
            var coreContext = WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext") as ICoreContext;
            m_LibraryDataObj = PLCLibraryUtilities.GetLibraryDataObject(coreContext.RootObjects);
        }

        public bool IsEqualToStoredHash(byte[] hash, bool libraryContainsFiles)
        {
            var storedHashString = m_LibraryDataObj.GetExpandoAttribute<string>("SystemLibraryHash");
            // A library with no files that never had a hash stored counts as matching. Once files
            // exist, a missing stored hash matches only a null computed hash, because
            // String.Equals treats two nulls as equal.
            if (!libraryContainsFiles && storedHashString == null)
            {
                return true;
            }

            string calculatedHashString = null;
            if (hash != null)
            {
                calculatedHashString = BitConverter.ToString(hash);
            }
            return String.Equals(calculatedHashString, storedHashString, StringComparison.Ordinal);
        }
    }
}
