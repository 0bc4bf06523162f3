using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class AddressBlSynchronizer_V14 : ConstantBlSynchronizer_V14
    {
        /// <summary>
        /// AddressBlSynchronizer_V14 constructor
        /// </summary>
        protected AddressBlSynchronizer_V14()
            : base()
        {

        }

        /// <summary>
        /// Determine changes for the ident to be synchronized.
        /// </summary>
        /// <param name="newIdent">New/Modified ident</param>
        /// <param name="oldIdent">Existing ident on external storage</param>
        /// <returns>Collection of dirty attributes.</returns>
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
                // Marks only the storage reference id; all other attributes come from the constant
                // base comparison.
                dirtyIdentAttrs.SetDirty(AddressAttributes.SSRID);
            }

            return dirtyIdentAttrs;
        }

        /// <summary>
        /// Static Instance of this object
        /// </summary>
        public static readonly AddressBlSynchronizer_V14 Instance = new AddressBlSynchronizer_V14();
    }
}
