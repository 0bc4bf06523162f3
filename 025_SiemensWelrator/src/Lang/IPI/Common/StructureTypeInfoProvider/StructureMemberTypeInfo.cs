using System;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider;

namespace Siemens.Welrator.Lang.IPI.Common.StructureTypeInfoProvider
{
    /// <summary>
    /// This type contains consistency (CRC) and type RID information about a structure member.
    /// </summary>
    /// <remarks>
    /// This type provides additional type informations about a structure member which are
    /// not covered by the <see cref="IStructureMemberTypeInfo"/> base interface:
    /// <list type="bullet">
    /// <item><description>
    /// AnonymousStructure Information.
    /// </description></item>
    /// </list>
    /// </remarks>
    internal class StructureMemberTypeInfo : IStructureMemberTypeInfo
    {
        /// <summary>
        /// Service interface needed by the <see cref="StructureMemberTypeInfo"/>.
        /// </summary>
        internal interface IServices
        {
            /// <summary>
            /// Gets the member structure data.
            /// </summary>
            IMemberStructureData MemberStructureData { get; }

            /// <summary>
            /// Gets the typesafe address CRC provider.
            /// </summary>
            ITypesafeAddressCRCProvider TypesafeAddressCrcProvider { get; }

            /// <summary>
            /// Gets the typesafe address CRC contributor.
            /// </summary>
            ITypesafeAddressCRCContributor TypesafeAddressCrcContributor { get; }
        }

        private readonly IMemberStructureData m_MemberStructureData;
        private readonly ITypesafeAddressCRCProvider m_TypesafeAddressCrcProvider;
        private readonly ITypesafeAddressCRCContributor m_TypesafeAddressCrcContributor;

        /// <inheritdoc />
        public bool IsAnonymousStructure
        {
            get { return IsAnonymousStructureInternal(); }
        }

        /// <inheritdoc />
        public uint TypeRID
        {
            get { return CalculateRid(); }
        }

        /// <inheritdoc />
        public uint MemberCRC
        {
            get { return CalculateMemberCRC(); }
        }

        /// <inheritdoc />
        public uint StructureCRC
        {
            get { return CalculateStructureCRC(); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StructureMemberTypeInfo"/> class.
        /// </summary>
        /// <param name="services">Service interface needed by the <see cref="StructureMemberTypeInfo"/>.</param>
        /// <exception cref="ArgumentNullException">Thrown when services is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown when 
        /// <see cref="IServices.MemberStructureData"/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown when 
        /// <see cref="IServices.TypesafeAddressCrcProvider"/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown when 
        /// <see cref="IServices.TypesafeAddressCrcContributor"/> is null.</exception>
        public StructureMemberTypeInfo(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services", @"Services cannot be null.");
            }

            m_MemberStructureData = services.MemberStructureData ?? throw new ArgumentNullException("MemberStructureData");
            m_TypesafeAddressCrcProvider = services.TypesafeAddressCrcProvider ?? throw new ArgumentNullException("TypesafeAddressCrcProvider");
            m_TypesafeAddressCrcContributor = services.TypesafeAddressCrcContributor ?? throw new ArgumentNullException("TypesafeAddressCrcContributor");
        }

        /// <summary>
        /// Calculates the member typesafe address CRC.
        /// </summary>
        private uint CalculateMemberCRC()
        {
            // A member CRC that cannot be computed is an error only when the root block is
            // consistent and compiled; otherwise 0 is returned as "not available".
            try
            {
                return m_TypesafeAddressCrcProvider
                    .CalculateTypesafeAddressLocalMemberCRCV2(m_TypesafeAddressCrcContributor);
            }
            catch (CantComputeCrcException)
            {
                if (IsStructureRootConsistentAndCompiled())
                {
                    throw;
                }

                return 0;
            }
        }

        private uint CalculateStructureCRC()
        {
            try
            {
                // Only anonymous structures have their own structure CRC; named types and arrays
                // report 0 without asking the provider.
                return IsAnonymousStructure
                    ? m_TypesafeAddressCrcProvider
                        .CalculateTypesafeAddressStructureCRCV2(m_TypesafeAddressCrcContributor)
                    : 0;
            }
            catch (CantComputeCrcException)
            {
                if (IsStructureRootConsistentAndCompiled())
                {
                    throw;
                }

                return 0;
            }
        }

        /// <summary>
        /// Calculates the RId of the structure member.
        /// </summary>
        private uint CalculateRid()
        {
            // Returns 0 when the member data exposes no IMember service.
            var member = m_MemberStructureData.GetService<IMember>();
            if (member == null)
            {
                return 0;
            }

            // The RId is reinterpreted bit for bit, so a negative value such as -1 becomes
            // 0xFFFFFFFF instead of overflowing.
            return unchecked((uint)member.TypeData.RId);
        }

        /// <summary>
        /// Indicates whether the structure member is anonymous structure.
        /// </summary>
        private bool IsAnonymousStructureInternal()
        {
            var typeData = m_MemberStructureData.TypeData;
            // An array of structs does not count as an anonymous structure; only a plain struct
            // member does.
            return typeData.IsAnyStruct && !typeData.IsArray;
        }

        /// <summary>
        /// Looks up the root's type info through the structure item, and throws when either service
        /// is missing instead of guessing a state.
        /// </summary>
        private bool IsStructureRootConsistentAndCompiled()
        {
            if (!m_MemberStructureData.TryGetService(out IStructureItem structureItem))
            {
                throw new InvalidOperationException(@"MemberStructureData does not provide a valid StructureItem service.");
            }

            if (!structureItem.Root.TryGetService(out IStructureRootTypeInfo structureRootTypeInfo))
            {
                throw new InvalidOperationException(@"structureItem does not provide a valid structureRootTypeInfo service.");
            }

            return structureRootTypeInfo.IsConsistentAndCompiled;
        }
    }
}
