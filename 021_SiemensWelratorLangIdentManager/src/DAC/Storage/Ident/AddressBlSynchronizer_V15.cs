using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    // ================================================================
    /// <summary>
    /// Synchronizes any changes in a memory resident 
    /// ident to the corresponding storage in V15.
    /// </summary>
    // ================================================================
    internal class AddressBlSynchronizer_V15 : ConstantBlSynchronizer_V15
    {
        // --------------------------------------------------------------------
        /// <summary>
        /// AddressBlSynchronizer_V15 constructor
        /// </summary>
        // --------------------------------------------------------------------
        protected AddressBlSynchronizer_V15()
            : base()
        {

        }

        // --------------------------------------------------------------------
        /// <summary>
        /// Determine changes for the ident to be synchronized.
        /// </summary>
        /// <param name="newIdent">New/Modified ident</param>
        /// <param name="oldIdent">Existing ident on external storage</param>
        /// <returns>Collection of dirty attributes.</returns>
        // --------------------------------------------------------------------
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            // Get base ident changes
            IdentAttributes dirtyIdentAttrs = base.DetermineIdentChanges(newIdent, oldIdent);

            // Both idents are cast to IAddress, so this synchronizer must only be used for address
            // idents; other types throw InvalidCastException.
            IAddress currentAddress = (IAddress)newIdent;

            // Inspect any address changed
            if (((IAddress)oldIdent).WelratorStorageRefID != currentAddress.WelratorStorageRefID)
            {
                // Only the storage reference id is compared here; every other attribute is left to
                // the constant base comparison, which runs first.
                dirtyIdentAttrs.SetDirty(AddressAttributes.SSRID);
            }

            return dirtyIdentAttrs;
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// Static Instance of AddressBlSynchronizer_V15
        /// </summary>
        // --------------------------------------------------------------------
        public static readonly AddressBlSynchronizer_V15 Instance =
                new AddressBlSynchronizer_V15();
    }
}
