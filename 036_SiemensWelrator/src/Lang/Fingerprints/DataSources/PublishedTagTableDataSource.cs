using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.TagTable;
using System;
using System.IO;
using System.Text;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Fingerprints.DataSources
{
    /// <summary>
    /// DataSource class (<see cref="SpecializedDataSource"/>) for tag table code element objects (<see cref="ISplSwUnitCodeElement"/>),
    /// which are published in the online system.
    /// </summary>
    public class PublishedTagTableDataSource : PublishedDefaultDataSource
    {
        private readonly ISplSwUnitCodeElement m_CodeElement;
        private readonly ISplTagService m_TagService;

        /// <summary>
        /// Initializes a new instance of the <see cref="PublishedTagTableDataSource"/> class.
        /// </summary>
        /// <param name="codeElement">The tag table code element.</param>
        /// <param name="tagService">The tag service.</param>
        public PublishedTagTableDataSource(ISplSwUnitCodeElement codeElement, ISplTagService tagService)
        {
            if (codeElement == null)
                throw new ArgumentNullException("codeElement");
            if (tagService == null)
                throw new ArgumentNullException("tagService");

            m_CodeElement = codeElement;
            m_TagService = tagService;
        }

        /// <summary>
        /// Gets the online ID (<see cref="OnlineID"/>).
        /// </summary>
        protected override OnlineID OnlineID
        {
            // The ID combines the table name and the unit name, so tables with the same name in
            // different units get different fragments.
            get { return new TagTableID(m_CodeElement.Name, m_CodeElement.Unit.Name); }
        }

        /// <summary>
        /// Gets a value indicating whether the tag table is valid.
        /// </summary>
        /// <remarks>
        /// 'IsValid' valid means if the properties (on which are the fingerprints build) are not all null.
        /// </remarks>
        public override bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// Writes the invariant data (i.e. not language dependent) on the specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="destStream">The destination stream.</param>
        /// <returns>
        /// 'True' if the write operations succeeded; 'False', otherwise.
        /// </returns>
        protected override bool WriteInvariantDataToStream(Stream destStream)
        {
            // The stream stays open for the caller after the writer is disposed.
            using (var streamWriter = new StreamWriter(destStream, Encoding.UTF8, 4096, true))
            {
                streamWriter.Write(m_CodeElement.Name);
                streamWriter.Write(DataSeparator);

                // get fingerprint container
                IFingerprintContainer container = m_TagService.GetFingerprintContainer(m_CodeElement.CoreObject);
                // Tag tables fail hard when the container or fingerprint is missing, where data
                // blocks write a placeholder instead.
                if (container == null)
                {
                    throw new InvalidOperationException("Tag table '" + m_CodeElement.Name + "' has no fingerprint container");
                }

                // The fingerprint is computed explicitly before the lookup, so TryGetFingerprint
                // returns the current value.
                container.ComputeFingerprint(TagTableFingerprintIds.TagTableProgramInterface);
                IFingerprint fingerprint = container.TryGetFingerprint(TagTableFingerprintIds.TagTableProgramInterface);
                if (fingerprint == null)
                {
                    throw new InvalidOperationException("Tag table '" + m_CodeElement.Name + "' has no program interface fingerprint");
                }

                // The raw bytes are decoded as UTF-8 text, the same as for data block
                // fingerprints.
                streamWriter.Write(Encoding.UTF8.GetString(fingerprint.RawData));
                streamWriter.Write(DataSeparator);
            }

            return true;
        }
    }
}
