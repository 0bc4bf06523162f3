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
using IArrayQualifier = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.IArrayQualifier;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    /// <summary>
    /// Failsafe runtime index BSignature supplier.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply.IValueDbMemberArraySupplier" />
    internal class ArrayBSignaturesXPValueSupplier : IArrayBSignaturesValueSupplier
    {
        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayBSignaturesXPValueSupplier"/> class.
        /// </summary>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        public ArrayBSignaturesXPValueSupplier(IIdentifierMappingFactory identifierMappingFactory)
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
            get { return FailsafeLibraryPlusBlockParamType.BSignatureArrayXP; }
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
        /// Same contract as the plain supplier: a structure member whose children are the elements,
        /// one value per child.
        /// </summary>
        public long[] GetValues(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException("memberSupply");
            }

            if (memberSupply.DataMember.AreYouNotA(DataMemberContext.Structure))
            {
                throw new ArgumentOutOfRangeException("memberSupply");
            }

            return GetValues(
                memberSupply.DataBlock,
                memberSupply.Source.Target.Name,
                memberSupply.Source.Target.MemberName,
                memberSupply.DataMember.Children,
                memberSupply.Source.AlgorithmAttributes.Single(t => t.Type == AlgorithmAttributeType.SignatureType).Value);
        }

        #endregion

        #region IValueDbMemberArraySupplier Implementation

        /// <summary>
        /// Gets the failsafe runtime index BSignatures from db.
        /// </summary>
        /// <param name="db">The extended data block.</param>
        /// <param name="libBlockName">The name of the library block we are searching for.</param>
        /// <param name="bSignatureGenericArrayMemberName">Name of the b signature generic array member.</param>
        /// <param name="arrayMembersToBeInitialized">Array members, to be initialized.</param>
        /// <param name="bSignatureType">Type of the b signature.</param>
        /// <returns>
        /// the failsafe runtime index <see cref="BSignature" />'s values.
        /// </returns>
        /// <exception cref="NotImplementedException">In this increment, non dynamic arrays are not supported.</exception>
        public long[] GetValues(IFDataBlock db, string libBlockName, string bSignatureGenericArrayMemberName, IEnumerable<ICompileInterfaceMember> arrayMembersToBeInitialized, string bSignatureType)
        {
            List<long> result = new List<long>();
            // Only instance data blocks produce values; any other block kind silently yields an
            // empty array.
            var dataBlock = db as IFInstanceDataBlock;

            if (dataBlock != null)
            {
                // The member is looked up on the function block of the instance, not on a library
                // block found by name, so libBlockName is not used here.
                var bSignatureMember = dataBlock.FunctionBlock.CompileInterface.GetChildByName(bSignatureGenericArrayMemberName);

                // Here the bSignature member must be a structure, which this code treats as a
                // dynamic array.
                if (bSignatureMember.AreYouNotA(DataMemberContext.Structure))
                {
                    throw new NotImplementedException("Non dynamic arrays are not implemented yet");
                }

                foreach (var memberToInit in arrayMembersToBeInitialized)
                {
                    // Each element is addressed by the first index of its first dimension only.
                    IArrayQualifier qualifier = m_IdentifierMappingFactory.CreateArrayQualifier(memberToInit.ArrayIndices[0][0]);
                    FailsafeFixedBSignatureType bSigType = (FailsafeFixedBSignatureType)Enum.Parse(typeof(FailsafeFixedBSignatureType), bSignatureType);
                    // The element's array name is passed into the mapping, so elements with the
                    // same index in different arrays map to different signatures.
                    var mapping = m_IdentifierMappingFactory.CreateVirtualBSignatureMappingXP(bSignatureMember, qualifier, bSigType, memberToInit.ArrayName);

                    var signature = mapping.GetOrCreateBSignature();

                    result.Add(signature.BSignatureValue);
                }
            }

            return result.ToArray();
        }
    }

    #endregion
}
