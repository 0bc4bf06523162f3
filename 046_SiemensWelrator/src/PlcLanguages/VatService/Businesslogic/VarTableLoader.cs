using System;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// Loads a watch table of the service from its storage, as the ident change handling needs it.
    /// </summary>
    internal class VarTableLoader
    {
        private readonly VatService m_Service;

        public VarTableLoader(VatService service)
        {
            m_Service = service ?? throw new ArgumentNullException(nameof(service));
        }

        /// <summary>
        /// A table over the given storage; its owner disposes it.
        /// </summary>
        public IVarTable LoadTable(IVarTableStorage storage)
        {
            if (storage == null)
            {
                throw new ArgumentNullException(nameof(storage));
            }
            return new VarTableModifyExtension(m_Service, storage);
        }
    }
}
