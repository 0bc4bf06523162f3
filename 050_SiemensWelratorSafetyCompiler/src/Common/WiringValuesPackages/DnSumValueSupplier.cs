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
    /// Supply the signature sum of some channels.
    /// </summary>
    internal sealed class DnSumValueSupplier : CoverValueSupplierBase
    {
        private readonly IArrayBSignaturesValueSupplier m_SignaturesValueSupplier;

        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        /// <summary>
        /// Gets the algorithm the data supplier is handling.
        /// </summary>
        /// <value>
        /// The algorithm.
        /// </value>
        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm
        {
            get { return FailsafeLibraryPlusBlockParamType.DnSum; }
        }

        /// <summary>
        ///     Gets the target name of the channel count.
        /// </summary>
        public string SecondaryTargetMemberName
        {
            get
            {
                // Read on each access from the current MemberSupply; Single throws when the
                // attribute is missing or repeated.
                return MemberSupply.Source.AlgorithmAttributes.Single(t => t.Type == AlgorithmAttributeType.ChannelCountMemberName).Value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DnSumValueSupplier" /> class.
        /// </summary>
        /// <param name="signaturesValueSupplier">The signatures value supplier.</param>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        /// <exception cref="System.ArgumentNullException">
        /// signaturesValueSupplier
        /// or
        /// identifierMappingFactory
        /// </exception>
        public DnSumValueSupplier(IArrayBSignaturesValueSupplier signaturesValueSupplier, IIdentifierMappingFactory identifierMappingFactory)
        {
            m_SignaturesValueSupplier = signaturesValueSupplier ?? throw new ArgumentNullException("signaturesValueSupplier");
            m_IdentifierMappingFactory = identifierMappingFactory ?? throw new ArgumentNullException("identifierMappingFactory");
        }

        /// <summary>
        /// Counts the channels that get initialized and takes the signature of the last of them as
        /// the sum.
        /// </summary>
        protected override long GetValue()
        {
            var db = MemberSupply.DataBlock;
            // The parent of the data member must hold a multi-instance block with a library block
            // extension, otherwise the cast or lookup fails.
            var libBlockName = ((IFBlock)MemberSupply.DataMember.Parent.MultiInstanceBlock).GetFBlockExtension<IFLibraryBlock>().LibraryPartDisplayName;
            IEnumerable<ICompileInterfaceMember> arrayMembertobeInitialized = GetArrayMemberToBeInitialized();
            var bSigType = MemberSupply.Source.AlgorithmAttributes.Single(t => t.Type == AlgorithmAttributeType.SignatureType).Value;
            // Only the number of values is used; the signatures are still created through
            // get-or-create, so this call may create them.
            var channelCount = m_SignaturesValueSupplier.GetValues(db, libBlockName, SecondaryTargetMemberName, arrayMembertobeInitialized, bSigType).Count();
            return GetDnSum(channelCount);
        }

        /// <summary>
        /// Gets a virtual dnSum for this DB
        /// </summary>
        /// <param name="channelWidth">The length of the b signature array.</param>
        /// <returns>
        ///     The SignatureSum of this DB
        /// </returns>
        private long GetDnSum(int channelWidth)
        {
            // Zero channels, for example when every channel is skipped, throws here.
            if (channelWidth <= 0)
            {
                throw new InvalidOperationException(
                    "Cannot determine Signature Sum because the Block has no Channels.");
            }

            // More than 128 channels is rejected; 128 itself is accepted.
            if (channelWidth > 128)
            {
                throw new InvalidOperationException(
                    "Cannot determine Signature Sum because the Block has an unexpectedly large amount of Channels.");
            }

            var instanceDbMember = MemberSupply.DataBlock as IFInstanceDataBlock;

            if (instanceDbMember == null)
            {
                throw new InvalidOperationException(
                    "Cannot determine Signature Sum because of an internal error.");
            }

            var bSig = instanceDbMember.FunctionBlock.CompileInterface.GetChildByName(MemberSupply.Source.Target.MemberName);

            // Gets the index of the last member
            var index = m_IdentifierMappingFactory.CreateArrayQualifier(channelWidth - 1);
            // Type and array name are fixed here, independent of the SignatureType attribute used
            // for counting.
            var mapping = m_IdentifierMappingFactory.CreateVirtualBSignatureMappingXP(bSig, index, FailsafeFixedBSignatureType.OutputData, "adnOUTPUT_DATA_BYTE_SIGNATURE_SUM");
            var signature = mapping.GetOrCreateBSignature();

            return signature.BSignatureValue;
        }

        /// <summary>
        /// Calculates if an array member should be initialized.
        /// </summary>
        /// <returns>Array members which has to be initialized.</returns>
        private IEnumerable<ICompileInterfaceMember> GetArrayMemberToBeInitialized()
        {
            // Int.Parse throws when the skip count attribute is missing, repeated or not a number.
            int numOfUninitializedMembers = int.Parse(MemberSupply.Source.AlgorithmAttributes.Single(t => t.Type == AlgorithmAttributeType.SkipChannelCount).Value);

            List<ICompileInterfaceMember> allChannels = MemberSupply.DataBlock.CompileInterface.GetChildByName(MemberSupply.Source.Target.MemberName).Children.ToList();
            // Trailing channels are skipped: 8 channels with a skip count of 2 gives the first 6.
            // A skip count larger than the count makes Take return nothing, which then fails the
            // zero check.
            var arrayMemberToBeInitialized = allChannels.Take(allChannels.Count() - numOfUninitializedMembers);

            return arrayMemberToBeInitialized;
        }
    }
}
