using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    /// <summary>
    /// Gives the address an absolute access already names (e.g. "%M10.0" for a tag to be created for it), when that
    /// address holds the tag's data type and lies in the tag's section.
    /// </summary>
    internal sealed class IdentAddressAccess : IIdentAddressAccess
    {
        private readonly INewSymbolService m_NewSymbolService;

        public IdentAddressAccess(INewSymbolService newSymbolService)
        {
            m_NewSymbolService = newSymbolService;
        }

        public string TryGetAddressIfFitting(IIdent ident, Section section, ISplSwType dataType)
        {
            if (!(ident is IAbsoluteGlobalAccess) || dataType == null || dataType.TypeClass == TypeClass.Undef)
            {
                return null;
            }

            string address = ident.Display();
            var blDataType = string.IsNullOrEmpty(address) ? null : m_NewSymbolService.DataTypeService.GetDataType(dataType.Name);
            if (blDataType == null)
            {
                return null;
            }

            var addressDescriptor = m_NewSymbolService.AddressService.GetAddressDescriptor(address, blDataType);
            if (addressDescriptor == null || m_NewSymbolService.AddressService.GetAddressSection(addressDescriptor) != section)
            {
                return null;
            }
            return m_NewSymbolService.AddressService.GetAddressString(addressDescriptor);
        }
    }
}
