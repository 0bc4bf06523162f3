using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.PlcLanguages.Online;
using System.IO;

namespace Siemens.Welrator.Lang.Fingerprints.DataSources
{
    /// <summary>
    /// DataSource class (<see cref="SpecializedDataSource"/>) for named value type objects (<see cref="INamedValueType"/>), which are taken over in the online system.
    /// </summary>
    public class PublishedNamedValueTypeDataSource : PublishedDefaultDataSource
    {
        private readonly INamedValueType m_NamedValueType;

        /// <summary>
        /// DataSource class (<see cref="SpecializedDataSource"/>) for named value type objects, which are taken over in the online system.
        /// </summary>
        /// <param name="namedValueType">Specialization is done to the BOTF objects for channel handling.</param>
        /// <remarks>
        /// Generation of specialized data source for not standard objects (BOTF's Value Types currently only).
        /// </remarks>
        public PublishedNamedValueTypeDataSource(INamedValueType namedValueType)
        {
            if (namedValueType == null)
            {
                throw new ArgumentNullException("namedValueType");
            }

            m_NamedValueType = namedValueType;
        }

        #region Parameters

        /// <summary>
        /// Checks whether the named value type is valid. Returns false if a definition is missing.
        /// </summary>
        /// <remarks>
        /// 'IsValid' valid means if the properties (on which are the fingerprints build) are not all null.
        /// </remarks>
        public override bool IsValid
        {
            get 
            {
                // With no Type the object is invalid. Otherwise every named value needs a Value,
                // or WriteInvariantDataToStream would dereference null.
                if (m_NamedValueType.Type != null)
                {
                    // The named value type is invalid if not all the named values have a definition.
                    return m_NamedValueType.NamedValues.All(x => x.Value != null);
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the online ID
        /// </summary>
        protected override OnlineID OnlineID
        {
            get { return new NamedValueTypeID(m_NamedValueType); }
        }
        #endregion Parameters

        #region Operations
        /// <summary>
        /// Writes the invariant data (i.e. not language dependent) on the specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="destStream">The destination stream.</param>
        /// <returns>'True' if the write operations succeeded; 'False', otherwise.</returns>
        protected override bool WriteInvariantDataToStream(Stream destStream)
        {
            // The last argument keeps destStream open after the writer is disposed.
            using (var streamWriter = new StreamWriter(destStream, System.Text.Encoding.UTF8, 4096, true))
            {
                streamWriter.Write(m_NamedValueType.Name);
                streamWriter.Write(DataSeparator);
                streamWriter.Write(m_NamedValueType.Namespace);
                streamWriter.Write(DataSeparator);

                // Type, DefaultValue and DefaultValue.Value are dereferenced without a check. Only
                // IsValid confirms Type, and nothing here confirms DefaultValue.
                streamWriter.Write(m_NamedValueType.Type.Source);
                streamWriter.Write(DataSeparator);

                streamWriter.Write(m_NamedValueType.DefaultValue.Source);
                streamWriter.Write(DataSeparator);
                streamWriter.Write(m_NamedValueType.DefaultValue.Value.RawString);
                streamWriter.Write(DataSeparator);

                // Named values are written in enumeration order, so reordering them changes the
                // data even when the contents are the same.
                foreach (INamedValue namedValue in m_NamedValueType.NamedValues)
                {
                    streamWriter.Write(namedValue.Name);
                    streamWriter.Write(DataSeparator);
                    streamWriter.Write(namedValue.Value.RawString);
                    streamWriter.Write(DataSeparator);
                }
            }

            return true;
        }
        #endregion Operations
    }
}
