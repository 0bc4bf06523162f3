/*
 * Answers consistency and type questions about the block behind a structure root: whether it is
 * consistent and compiled, its type RID, its structure CRC and its raw configured type binaries.
 * Every property is recomputed on each read by delegating to the injected services, with nothing
 * cached. The consistency check also sets the error policy for the CRC: a CantComputeCrcException
 * is rethrown only when the block is consistent and compiled, and is otherwise turned into 0.
 * Configured types come from a data block's source block when that source is of a supported kind,
 * and otherwise from the block itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.IPI.Common.StructureTypeInfoProvider
{
    /// <summary>
    /// This type contains consistency (CRC) information about a structure item.
    /// </summary>
    internal class StructureRootTypeInfo : IStructureRootTypeInfo
    {
        /// <summary>
        /// Service interface needed by the <see cref="StructureRootTypeInfo"/>.
        /// </summary>
        public interface IServices
        {
            /// <summary>
            /// Gets the typesafe address CRC provider.
            /// </summary>
            ITypesafeAddressCRCProvider CrcProvider { get; }

            /// <summary>
            /// Gets the typesafe address CRC contributor.
            /// </summary>
            ITypesafeAddressCRCContributor CrcContributor { get; }

            /// <summary>
            /// Gets the loadable iecpl object.
            /// </summary>
            IIECPLObject IecplObject { get; }

            /// <summary>
            /// Gets the structure item state provider.
            /// </summary>
            IStructureItemStateProvider StructureItemStateProvider { get; }

            /// <summary>
            /// Gets the structure item.
            /// </summary>
            IStructureItem StructureItem { get; }

            /// <summary>
            /// Gets the RId calculator for this type info 
            /// </summary>
            IRidProvider RidProvider { get; }
        }

        /// <summary>
        /// All services are fixed and null-checked at construction, so the private helpers use them
        /// without further checks.
        /// </summary>
        private readonly ITypesafeAddressCRCProvider m_CrcProvider;
        private readonly ITypesafeAddressCRCContributor m_CrcContributor;
        private readonly IIECPLObject m_IecplObject;
        private readonly IStructureItemStateProvider m_StructureItemStateProvider;
        private readonly IStructureItem m_StructureItem;
        private readonly IRidProvider m_RidProvider;

        /// <inheritdoc />
        public bool IsConsistentAndCompiled
        {
            get { return IsConsistentAndCompiledInternal(); }
        }

        /// <inheritdoc />
        public IEnumerable<byte[]> ConfiguredTypes
        {
            get { return GetConfiguredTypes(); }
        }

        /// <inheritdoc />
        public uint TypeRID
        {
            get { return m_RidProvider.CreateTypeRidFromBlock(m_IecplObject); }
        }

        /// <inheritdoc />
        public uint StructureCRC
        {
            get { return CalculateStructureCRC(); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StructureRootTypeInfo"/> type.
        /// </summary>
        /// <param name="services">Service interface needed by the <see cref="StructureRootTypeInfo"/>.</param>
        public StructureRootTypeInfo(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            m_CrcProvider = services.CrcProvider ?? throw new ArgumentNullException("CrcProvider");
            m_CrcContributor = services.CrcContributor ?? throw new ArgumentNullException("CrcContributor");
            m_IecplObject = services.IecplObject ?? throw new ArgumentNullException("IecplObject");
            m_StructureItemStateProvider = services.StructureItemStateProvider ?? throw new ArgumentNullException("StructureItemStateProvider");
            m_StructureItem = services.StructureItem ?? throw new ArgumentNullException("StructureItem");
            m_StructureItem = services.StructureItem ?? throw new ArgumentNullException("StructureItem");
            m_RidProvider = services.RidProvider ?? throw new ArgumentNullException("RidProvider");
        }

        /// <summary>
        /// Determines whether the block referenced by the structure root is consistent and compiled.
        /// </summary>
        /// <returns>Returns true if the block referenced by the structure root is consistent and compiled. Otherwise false.</returns>
        private bool IsConsistentAndCompiledInternal()
        {
            // Blocks inside a type library count as consistent and compiled without asking the
            // state provider.
            if (IecplUtilities.IsInsideTypeLibrary(m_IecplObject.CoreObject))
            {
                return true;
            }

            var consistencyState = m_StructureItemStateProvider.GetStructureItemState(m_StructureItem);
            // A missing state is raised as an error rather than read as inconsistent, so this
            // method never returns false on missing data.
            if (consistencyState == null)
            {
                throw new InvalidOperationException("StructureItemState cannot be null.");
            }

            return consistencyState.IsConsistentAndCompiled();
        }

        private IEnumerable<byte[]> GetConfiguredTypes()
        {
            // Only data blocks can defer to a source block; any other block is read directly.
            var dataBlock = m_IecplObject as IDataBlock;
            if (dataBlock != null)
            {
                var sourceBlock = dataBlock.SourceObject;
                
                // For example, a data block whose source is an FB reads the FB's binaries, while a
                // data block with no source or with an unsupported source kind falls through to
                // its own binaries.
                if (sourceBlock != null && IsSupportedSourceBlock(sourceBlock))
                {
                    return GetConfiguredTypes(sourceBlock);
                }
            }

            return GetConfiguredTypes(m_IecplObject);
        }

        private bool IsSupportedSourceBlock(IIECPLObject sourceBlock)
        {
            switch (sourceBlock.Blocktype)
            {
                case BlockClass.BT_FB:
                case BlockClass.BT_UDT:
                case BlockClass.BT_VAR_TAB:
                case BlockClass.BT_HTYPE:
                case BlockClass.BT_ETYPE:
                    return true;
                default:
                    return false;
            }
        }

        private IEnumerable<byte[]> GetConfiguredTypes(IIECPLObject iecplObject)
        {
            var openBtBinary = iecplObject.LoadableBinary as IPlusLoadableBinaryBase;

            // The null-conditional gives null when LoadableBinary is not an
            // IPlusLoadableBinaryBase, and the next check treats that the same as an empty result.
            var omspBinaries = openBtBinary?.GetOmspStructData();

            if (omspBinaries == null || omspBinaries.Count == 0)
            {
                // This fallback needs the block interface to implement IBlockInterfaceOnline;
                // otherwise the cast throws InvalidCastException.
                omspBinaries = ((IBlockInterfaceOnline)iecplObject.BlockInterface).GetOMSpBinaries();
            }

            // If the collection does not expose IEnumerable<byte[]>, the as-cast gives null and an
            // empty sequence is returned instead of null.
            var returnValue = omspBinaries as IEnumerable<byte[]>;

            return returnValue ?? Enumerable.Empty<byte[]>();
        }

        private uint CalculateStructureCRC()
        {
            try
            {
                // A deleted block gives 0 without calling the CRC provider.
                return IsObjectDeleted() 
                    ? 0 
                    : m_CrcProvider.CalculateTypesafeAddressStructureCRCV2(m_CrcContributor);
            }
            catch (CantComputeCrcException)
            {
                // For a consistent and compiled block, a failed computation is rethrown; for any
                // other block the failure is swallowed and 0 is returned.
                if (IsConsistentAndCompiled)
                {
                    throw;
                }

                return 0;
            }
        }

        private bool IsObjectDeleted()
        {
            if (m_IecplObject.Kind == BlockKind.Deleted)
            {
                return true;
            }

            // A missing core object is treated the same as a deleted one.
            if (m_IecplObject.CoreObject == null || m_IecplObject.CoreObject.IsDeleted)
            {
                return true;
            }

            return false;
        }
    }
}
