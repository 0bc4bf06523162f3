using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.IO;
using System.Text;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Fingerprints.DataSources
{
    /// <summary>
    /// DataSource class (<see cref="SpecializedDataSource"/>) for IECPLObject base object, which are taken over in the online system.
    /// </summary>
    public class PublishedIecplObjectDataSource: PublishedDefaultDataSource
    {
        /// <summary>
        /// Loading filter for fingerprint container discovery service 
        /// </summary>
        internal static readonly DlcLoadFilter FingerprintContainerDiscoveryLoadFilter = new DlcLoadFilter
        {
            InterfaceIds = new string[]
            {
                typeof(IFingerprintContainerDiscoveryServiceFactory).FullName
            }
        };

        private readonly IIECPLObject m_IecplObject;
        private readonly ISignatureFacade m_SignatureFacade;

        /// <summary>
        /// DataSource class (<see cref="SpecializedDataSource"/>) for IECPLObject base objects, which are taken over in the online system.
        /// </summary>
        /// <param name="iecplObject">IECPL object to create the data source for</param>
        /// <param name="signatureFacade">Services for accessing memory layout siganture</param>
        /// <remarks>
        /// Generation of specialized data source for not standard IECPLObject objects (DB and UDT currently only).
        /// </remarks>
        public PublishedIecplObjectDataSource(IIECPLObject iecplObject, ISignatureFacade signatureFacade)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }
            if (signatureFacade == null)
            {
                throw new ArgumentNullException("signatureFacade");
            }

            m_IecplObject = iecplObject;
            m_SignatureFacade = signatureFacade;
        }

        #region Parameters
        /// <summary>
        /// Gets the online ID
        /// </summary>
        protected override OnlineID OnlineID
        {
            // unchecked reinterprets the RId bits as uint, so negative values wrap to large
            // numbers instead of throwing: -1 becomes 4294967295.
            get { return new OnlineRid(unchecked((uint)m_IecplObject.RId)); }
        }

        /// <summary>
        /// Checks whether the IECPL Object base object is valid.
        /// </summary>
        /// <remarks>
        /// 'IsValid' valid means if the properties (on which are the fingerprints build) are not all null.
        /// </remarks>
        public override bool IsValid
        {
            get { return true; }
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
            // The final true leaves destStream open after the writer is disposed, so the caller
            // still owns the stream. Disposing the writer flushes the buffered text.
            using (var streamWriter = new StreamWriter(destStream, Encoding.UTF8, 4096, true))
            {
                streamWriter.Write(m_IecplObject.Name);
                streamWriter.Write(DataSeparator);
                // The block type is written as its numeric value, not its name, so renaming an
                // enum member does not change the data.
                streamWriter.Write((long)m_IecplObject.Blocktype);
                streamWriter.Write(DataSeparator);
                streamWriter.Write(m_IecplObject.Number);
                streamWriter.Write(DataSeparator);

                // Only data blocks and instance DBs include the interface fingerprint of their
                // core object.
                if ( m_IecplObject.Blocktype == BlockClass.Db || 
                    m_IecplObject.Blocktype == BlockClass.InstanceDB)
                {
                    IFingerprint fingerprint = 
                        GetFingerprintContainer(m_IecplObject.CoreObject)
                            ?.ComputeFingerprint(FingerprintId.Interface);

                    if (fingerprint != null && fingerprint.IsValid)
                    {
                        // The raw fingerprint bytes are decoded as UTF-8 text. Byte sequences that
                        // are not valid UTF-8 become replacement characters before they are
                        // written.
                        streamWriter.Write(Encoding.UTF8.GetString(fingerprint.RawData));
                    }
                    else
                    {
                        // A placeholder "0" keeps the field count stable when no valid fingerprint
                        // exists, including when there is no core object or no container.
                        streamWriter.Write(0);
                    }
                    streamWriter.Write(DataSeparator);
                }

                // Instance DBs are excluded here. Only global DBs and UDTs write the caller
                // signature.
                if (m_IecplObject.Blocktype == BlockClass.Db ||
                    m_IecplObject.Blocktype == BlockClass.Udt)
                {
                    streamWriter.Write(
                        m_SignatureFacade.GetCallerSignature(m_IecplObject.CoreObject));
                    streamWriter.Write(DataSeparator);
                }

                streamWriter.Write(
                    m_SignatureFacade.GetStructureSignature(m_IecplObject));
                streamWriter.Write(DataSeparator);
            }

            return true;
        }

        /// <summary>
        /// Gets fingerprint container
        /// </summary>
        /// <param name="coreObject">Core object to get fingerprint container for</param>
        /// <returns>Fingerprint container</returns>
        private static IFingerprintContainer GetFingerprintContainer(ICoreObject coreObject)
        {
            if ( coreObject == null)
            {
                return null;
            }

            // Single throws unless exactly one discovery service factory matches the load filter.
            return ((IFingerprintContainerDiscoveryServiceFactory)coreObject.GetWorkingContext().DlcManager.Load(FingerprintContainerDiscoveryLoadFilter)
                .Single())
                .GetInstance()
                .DiscoverContainer(coreObject)
                .Container;
        }

        #endregion Operations
    }
}
