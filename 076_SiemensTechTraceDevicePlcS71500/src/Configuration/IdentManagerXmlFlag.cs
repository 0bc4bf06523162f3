using System;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    /// Control the writing of ident manager xml. This allows to export just a the
    /// references for export/import format that doesn't use client data
    /// </summary>
    [Flags]
    internal enum IdentManagerXmlFlag
    {
        /// <summary>
        /// RefsOnly writes only references, for export formats without client data.
        /// </summary>
        None = 0,
        RefsOnly = 1,
        // As the configuration container names them: with ident persistency only the references are written.
        SymbolPersistent = RefsOnly,
        SymbolNonPersistent = None
    }
}
