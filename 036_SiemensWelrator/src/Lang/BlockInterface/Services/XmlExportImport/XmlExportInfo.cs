using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Loader.PlcContent;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Xml;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// Export info used for xml export.
    /// </summary>
    public sealed class XmlExportInfo
    {
        private readonly XmlWriter m_writer;
        private readonly XmlExportImportMode m_Mode;
        private readonly bool m_WithDefaults;
        private readonly bool m_WithReadonly;
        private readonly bool m_ExportTypeFingerprintVersion20;

        /// <summary>
        /// Creates the Export info
        /// </summary>
        /// <param name="writer">Writer to write into</param>
        /// <param name="mode">Kind of Export</param>
        /// <param name="withDefaults">Defaults are exported if true</param>
        /// <param name="withReadonly">ReadOnly properties are exported if true</param>
        /// <param name="exportTypeFingerprintVersion20">The type fingerprint is exported in its version 2.0 form if true</param>
        /// <exception cref="ArgumentNullException">Writer must not be null</exception>
        public XmlExportInfo(XmlWriter writer, XmlExportImportMode mode, bool withDefaults = true, bool withReadonly = true, bool exportTypeFingerprintVersion20 = false)
        {
            // The writer is the only argument that is checked; mode and both flags are stored as
            // given.
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // All fields are readonly, so a single export cannot change its settings once it has
            // started.
            m_writer = writer;
            m_Mode = mode;
            m_WithDefaults = withDefaults;
            m_WithReadonly = withReadonly;
            m_ExportTypeFingerprintVersion20 = exportTypeFingerprintVersion20;
        }

        /// <summary>
        /// Data writer
        /// </summary>
        public XmlWriter DataWriter
        {
            get { return m_writer; }
        }

        /// <summary>
        /// Kind of Export
        /// </summary>
        public XmlExportImportMode Mode
        {
            get { return m_Mode; }
        }

        /// <summary>
        /// Defaults will be exported if true
        /// </summary>
        public bool WithDefaults
        {
            // This is true by default, so callers have to opt out explicitly to get a smaller
            // export that leaves out default values.
            get { return m_WithDefaults; }
        }

        /// <summary>
        /// ReadOnly properties are exported if true
        /// </summary>
        public bool WithReadonly
        {
            get { return m_WithReadonly; }
        }

        /// <summary>
        /// The type fingerprint is exported in its version 2.0 form if true
        /// </summary>
        public bool ExportTypeFingerprintVersion20
        {
            get { return m_ExportTypeFingerprintVersion20; }
        }

    }
}
