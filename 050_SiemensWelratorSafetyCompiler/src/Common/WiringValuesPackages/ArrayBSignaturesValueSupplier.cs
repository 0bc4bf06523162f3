using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    /// <summary>
    /// Data Block value supplier for arrays of BSignatures.
    /// </summary>
    internal class ArrayBSignaturesValueSupplier : IArrayBSignaturesValueSupplier
    {
        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayBSignaturesValueSupplier"/> class.
        /// </summary>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        public ArrayBSignaturesValueSupplier(IIdentifierMappingFactory identifierMappingFactory)
        {
            m_IdentifierMappingFactory = identifierMappingFactory;
        }

        #region IValueDbMemberSupplier Implementation

        /// <summary>
        /// Gets the algorithm the data supplier is handling.
        /// </summary>
        /// <value>
        /// The algorithm.
        /// </value>
        public FailsafeLibraryPlusBlockParamType HandledAlgorithm
        {
            get { return FailsafeLibraryPlusBlockParamType.BSignatureArray; }
        }

        /// <summary>
        /// Determines whether the member supply needs to provide a coded value.
        /// </summary>
        /// <param name="memberSupply">The namespace local data type member supply including the source and target information.</param>
        /// <returns>true if is value needs to supplied; false otherwise.</returns>
        public bool NeedsSupply(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException("memberSupply");
            }

            return true;
        }

        /// <summary>
        /// Requires a structure member whose children are the array elements to fill; one value is
        /// returned per child, in the order of Children.
        /// </summary>
        public long[] GetValues(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException("memberSupply");
            }

            // Anything that is not a structure is rejected before the wiring source is read, so
            // the overload below always receives element children.
            if (memberSupply.DataMember.AreYouNotA(DataMemberContext.Structure))
            {
                throw new ArgumentOutOfRangeException("memberSupply");
            }

            // Read Sources from Wirings
            return GetValues(
                memberSupply.DataBlock,
                memberSupply.Source.Target.Name,
                memberSupply.Source.Target.MemberName,
                memberSupply.DataMember.Children,
                memberSupply.Source.AlgorithmAttributes.Single(t => t.Type == AlgorithmAttributeType.SignatureType).Value);
        }

        #endregion

        #region IValueDbMemberArraySupplier Implementation

        public long[] GetValues(IFDataBlock db, string libBlockName, string bSignatureGenericArrayMemberName, IEnumerable<ICompileInterfaceMember> arrayMembersToInit, string bSignatureTpye)
        {
            // The library block is found by display name among the multi-instance members of the
            // data block; the bSignature member comes from that block's compile interface, not
            // from the data block itself.
            ICompileInterfaceMember bSignatureMember = GetLibraryBlock(db, libBlockName).FBlock.CompileInterface.GetChildByName(bSignatureGenericArrayMemberName);

            // Only generic array members are handled here; any other member kind throws instead of
            // producing values.
            if (bSignatureMember.AreYouNotA(DataMemberContext.Array))
            {
                throw new NotImplementedException("Non generic arrays are not implemented yet.");
            }

            List<long> result = new List<long>();
            foreach (var memberToInit in arrayMembersToInit)
            {
                // Only the first index of the first dimension is used, so each element must be
                // addressed by a single one-dimensional index.
                var index = m_IdentifierMappingFactory.CreateArrayQualifier(memberToInit.ArrayIndices[0][0]);
                // The signature type text must name a FailsafeFixedBSignatureType value exactly,
                // otherwise Enum.Parse throws; it is parsed again on every element.
                FailsafeFixedBSignatureType bSigType = (FailsafeFixedBSignatureType)Enum.Parse(typeof(FailsafeFixedBSignatureType), bSignatureTpye);
                var mapping = m_IdentifierMappingFactory.CreateVirtualBSignatureMapping(bSignatureMember,
                   index, bSigType);

                // Get-or-create means the same member, index and type yield the same signature
                // when asked again.
                var signature = mapping.GetOrCreateBSignature();

                result.Add(signature.BSignatureValue);
            }

            // An empty set of members to initialize gives an empty array, not an exception.
            return result.ToArray();
        }

        /// <summary>
        /// Gets the library block from the CompileInterface of the DB.
        /// </summary>
        /// <param name="db">The parent of the library block.</param>
        /// <param name="memberSupplyName">The library block you are looking for.</param>
        /// <returns>The matching library block.</returns>
        private IFLibraryBlock GetLibraryBlock(IFDataBlock db, string memberSupplyName)
        {
            // Single throws when no library block or more than one has this display name, so
            // display names must be unique within the data block.
            return db.CompileInterface.Children.Where(t => t.HasMultiInstanceBlock).Select(t => t.MultiInstanceBlock).
             OfType<IFBlock>().Select(t => t.FBlockExtension).OfType<IFLibraryBlock>().Single(t => t.LibraryPartDisplayName.Equals(memberSupplyName));
        }
    }
    #endregion
}
